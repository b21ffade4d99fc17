/*
 * Matches the day-of-week field against a date. A value that is exactly one name, SUN to SAT,
 * becomes 0 to 6. Then "xL" picks the last such weekday of the month, "x#n" the nth one, and
 * anything else goes through isSatisfied, with Sunday read as 0 or 7. increment steps whole days,
 * and validate checks each comma part.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

class FieldDayOfWeek : AbstractField
{
	public FieldDayOfWeek ()
	{
	}

	public override bool isSatisfiedBy (DateTime date, string value)
	{
		if (value == "?") {
			return true;
		}
		value = convertLiterals (value);
		
		int year = date.Year;
		int month = date.Month;
		int ceiling = DateTime.DaysInMonth (year, month);
		int weekday;
		// Check to see if this is the last xxx of the month
		if (value.IndexOf ('L') > 0) {
			//handle xxxL form
			weekday = System.Convert.ToInt32 (value.Substring (0, value.IndexOf ('L')).Replace ('7', '0'));
			DateTime target = new DateTime (date.Year, date.Month, ceiling);
			// Walks back from the month's last day, at most six steps, to the wanted weekday.
			while ((int)target.DayOfWeek != weekday) {
				target = target.AddDays (-1);
			}
			return date.Day == target.Day;
		} else if (value.IndexOf ('#') > 0) {
			string[] _values = value.Split ('#');
			// The names are converted here too, because the whole-value conversion above leaves
			// "FRI#2" unchanged.
			weekday = System.Convert.ToInt32 (convertLiterals (_values [0]));
			int nth = System.Convert.ToInt32 (_values [1]);
			//treat 7 as 0
			if (weekday == 7) {
				weekday = 0;
			}
			if (weekday < 0 || weekday > 7) {
				Debug.LogError ("Weekday must be a value between 0 and 7. {$weekday} given");
				return false;
			}
			if (nth > 5) {
				Debug.LogError ("There are never more than 5 of a given weekday in a month");
				return false;
			}
			//fast fail
			if ((int)date.DayOfWeek != weekday) {
				return false;
			}
				
			DateTime target = new DateTime (date.Year, date.Month, 1);
			int nbDaysOfWeekid = 0;
			int i;
			// Counts that weekday from day 1, and i ends as the day of the nth one. In a month
			// starting on Monday, "2#2" breaks at i = 9. If the month has fewer than n, the loop
			// runs past the last day and nothing matches.
			for (i = 1; i < ceiling + 1; i++) {//no xxx#0
				if ((int)target.DayOfWeek == weekday) {
					if (++nbDaysOfWeekid >= nth) {
						break;
					}
				}
				target = target.AddDays (1);
			}
			return date.Day == i;
		} else if (value.IndexOf ('-') > 0) {
			string[] _values = value.Split ('-');
			// Sunday as range start becomes 0 and as range end becomes 7, so "1-0" reads as "1-7".
			if (_values [0] == "7") {
				_values [0] = "0";
			} else if (_values [1] == "0") {
				_values [1] = "7";
			}
			value = _values [0] + "-" + _values [1];
		}
		// Sunday is compared as 7 where the value names 7, so "5-7" holds it, else as 0, matching
		// DayOfWeek numbering.
		int dayOfWeek = (int)date.DayOfWeek;
		if (dayOfWeek == 0 && value.IndexOf ('7') >= 0) {
			dayOfWeek = 7;
		}
		return isSatisfied (dayOfWeek.ToString (), value);
	}
	public override FieldInterface increment (ref DateTime date, bool invert = false)
	{
		// Backwards lands on the previous day at 23:59, forwards on the next day at 00:00. Seconds
		// are left as they are.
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
		value = convertLiterals (value);
		string[] _values = value.Split (',');
		// Each part must start with "*" or a digit 0-7, optionally with L or #1-5, followed by /,
		// - or digits.
		Regex regex = new Regex (@"^(\*|[0-7](L?|#[1-5]))([\/\,\-][0-7]+)*$",
		                     RegexOptions.IgnoreCase);
		for (int i = 0; i < _values.Length; i++) {
			if (!regex.IsMatch (_values [i])) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Compares without case and returns the index as a string, so "sun" gives "0". Other strings
	/// come back unchanged.
	/// </summary>
	private string convertLiterals (string str)
	{
		string[] DAYSOFWEEK = new string[]{"SUN", "MON", "TUE", "WED", "THU", "FRI", "SAT"};
		for (int i = 0; i < DAYSOFWEEK.Length; i++) {
			if (DAYSOFWEEK [i].ToLower () == str.ToLower ()) {
				return i.ToString ();
			}
		}
		return str;
	}
}
