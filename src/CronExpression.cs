using System;

/// <summary>
/// Five parts, minute hour day-of-month month day-of-week, and an optional sixth, the year, each
/// read by the field that FieldFactory makes for its position. A part is met when any of its
/// comma-separated items is met.
/// </summary>
public class CronExpression
{
	// Bounds the backward search, since an expression such as "0 0 30 2 *" never matches.
	private const int MAX_ITERATIONS = 5000;

	// Larger units first: year, month, day of month, day of week, hour, minute. Each increment
	// then lands on the edge of the next smaller unit.
	private static readonly int[] ORDER = {5, 3, 2, 4, 1, 0};

	private string[] cronParts;
	private FieldFactory fieldFactory = new FieldFactory ();

	public static CronExpression factory (string expression)
	{
		return new CronExpression (expression);
	}

	public CronExpression (string expression)
	{
		cronParts = expression.Split (new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
		if (cronParts.Length < 5 || cronParts.Length > 6) {
			throw new ArgumentException (expression + " is not a valid CRON expression");
		}
		for (int i = 0; i < cronParts.Length; i++) {
			if (!fieldFactory.getField (i).validate (cronParts [i])) {
				throw new ArgumentException ("Invalid CRON field value " + cronParts [i] + " at position " + i);
			}
		}
	}

	/// <summary>
	/// The latest minute at or before currentTime, seconds dropped, that meets every part.
	/// </summary>
	public DateTime getPreviousRunDate (DateTime currentTime)
	{
		DateTime date = new DateTime (currentTime.Year, currentTime.Month, currentTime.Day,
		                              currentTime.Hour, currentTime.Minute, 0, currentTime.Kind);
		for (int i = 0; i < MAX_ITERATIONS; i++) {
			FieldInterface unmet = null;
			foreach (int position in ORDER) {
				if (position < cronParts.Length && !isSatisfied (position, date)) {
					unmet = fieldFactory.getField (position);
					break;
				}
			}
			if (unmet == null) {
				return date;
			}
			unmet.increment (ref date, true);
		}
		throw new InvalidOperationException ("Impossible CRON expression : " + string.Join (" ", cronParts));
	}

	private bool isSatisfied (int position, DateTime date)
	{
		AbstractField field = fieldFactory.getField (position);
		foreach (string value in cronParts [position].Split (',')) {
			if (field.isSatisfiedBy (date, value)) {
				return true;
			}
		}
		return false;
	}
}
