/*
 * Creates each cron field object on first request and caches it. Positions 0 to 5 are minute,
 * hour, day of month, month, day of week and year, and later calls return the same instance.
 */
using UnityEngine;

public class FieldFactory
{
	private AbstractField[] fields = new AbstractField[ 6 ];

	public AbstractField getField (int position)
	{
		if (fields [position] == null) {
			switch (position) {
			case 0:
				fields [position] = new FieldMinute ();
				break;
			case 1:
				fields [position] = new FieldHour ();
				break;
			case 2:
				fields [position] = new FieldDayOfMonth ();
				break;
			case 3:
				fields [position] = new FieldMonth ();
				break;
			case 4:
				fields [position] = new FieldDayOfWeek ();
				break;
			case 5:
				fields [position] = new FieldYear ();
				break;
			default:
				Debug.LogError ("Get an Error Field Position");
				return null;
			}
		} 
		return fields [position];
	}
}
