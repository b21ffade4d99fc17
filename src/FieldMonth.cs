using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class FieldMonth : AbstractField
{
	public FieldMonth ()
	{
	}

	public override bool isSatisfiedBy (DateTime date, string value)
	{
		// Month names in any case become numbers first, JAN = 1 to DEC = 12, so "JAN-MAR" reads as
		// "1-3".
		value = value.ToUpperInvariant ();
		string[] MONTHS = new string[] {"JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC"};
		for (int i = 0; i < MONTHS.Length; i++) {
			value = value.Replace (MONTHS [i], (i + 1).ToString ());
		}
		return isSatisfied (date.Month.ToString (), value);
	}

	public override FieldInterface increment (ref DateTime date, bool invert = false)
	{
		Debug.Log ("WTF");
		if (invert) {
			// Backwards lands on the last day of the previous month at 23:59.
			date = date.AddDays (-date.Day);
			date = date.AddHours (-date.Hour + 23);
			date = date.AddMinutes (-date.Minute + 59);
		} else {
			// Forwards lands on the first day of the next month at 00:00.
			date = date.AddDays (-date.Day + 1);
			date = date.AddMonths (1);
			date = date.AddHours (-date.Hour);
			date = date.AddMinutes (-date.Minute);
		}
		return this;
	}
	public override bool validate (string value)
	{
		Regex regex = new Regex (@"^[\*,\/\-0-9A-Z]+$",
		                     RegexOptions.IgnoreCase);
		return regex.IsMatch (value);
	}
}
