using System;
using System.Text.RegularExpressions;

public class FieldDayOfMonth : AbstractField
{
	/// <summary>
	/// Finds the Monday to Friday day closest to targetDay inside the same month, trying one day
	/// back, one forward, two back, then two forward.
	/// </summary>
	private static DateTime getNearestWeekday (int currentYear, int currentMonth, int targetDay)
	{
		// targetDay must exist in this month; isSatisfiedBy passes no other.
		DateTime target = new DateTime (currentYear, currentMonth, targetDay);
		int dayOfWeek = (int)target.DayOfWeek;
		if (dayOfWeek > 0 && dayOfWeek < 6) {
			return target;
		}

		int ceiling = DateTime.DaysInMonth (currentYear, currentMonth);
		int[] diff = {-1, 1, -2, 2};

		for (int i = 0; i < diff.Length; i++) {
			int day = targetDay + diff [i];
			if (day > 0 && day <= ceiling) {
				DateTime adjusted = target.AddDays (diff [i]);
				if ((int)adjusted.DayOfWeek > 0 && (int)adjusted.DayOfWeek < 6 &&
				    adjusted.Month == currentMonth) {
					return adjusted;
				}
			}

		}
		return target;
	}

	public override bool isSatisfiedBy (DateTime date, string value)
	{
		if (value == "?") {
			return true;
		}
		int dayOfMonth = date.Day;

		// Check to see if this is the last day of the month
		if (value == "L") {
			return dayOfMonth == DateTime.DaysInMonth (date.Year, date.Month);
		}

		// Handle the nearest weekday
		if (value.IndexOf ('W') > 0) {
			int targetDay = System.Convert.ToInt32 (value.Substring (0, value.IndexOf ('W')));

			// A day that the month lacks meets no day of it, as a plain number does.
			return targetDay <= DateTime.DaysInMonth (date.Year, date.Month) &&
				date.Day == (getNearestWeekday (date.Year, date.Month, targetDay)).Day;
		}

		return isSatisfied (date.Day.ToString (), value);
	}

	public override FieldInterface increment (ref DateTime date, bool invert = false)
	{
		// Backwards lands on 23:59 of the previous day, forwards on 00:00 of the next day, so
		// smaller fields restart at the day's edge.
		if (invert) {
			date = date.AddDays (-1);
			date = date.AddHours (-date.Hour + 23);
			date = date.AddMinutes (-date.Minute + 59);
		} else {
			date = date.AddDays (1);
			date = date.AddHours (-date.Hour);
			date = date.AddMinutes (-date.Minute);
		}
		return this;
	}
	public override bool validate (string value)
	{
		Regex regex = new Regex (@"^[\*,\/\-\?LW0-9A-Za-z]+$",
		                     RegexOptions.IgnoreCase);
		return regex.IsMatch (value);
	}
}
