/*
 * Matches a date's hour through isSatisfied. It steps dates one hour at a time, landing on minute
 * 0 going forward or minute 59 going back. Only digits and * , / - are valid.
 */
using System;
using System.Text.RegularExpressions;

public class FieldHour : AbstractField
{
	public FieldHour ()
	{
	}

	public override bool isSatisfiedBy (DateTime date, string value)
	{
		return isSatisfied (date.Hour.ToString (), value);
	}

	public override FieldInterface increment (ref DateTime date, bool invert = false)
	{
		if (invert) {
			date = date.AddHours (-1);
			date = date.AddMinutes (-date.Minute + 59);
		} else {
			date = date.AddHours (1);
			date = date.AddMinutes (-date.Minute);
		}
		return this;
	}
	public override bool validate (string value)
	{
		Regex regex = new Regex (@"^[\*,\/\-0-9]+$",
		                     RegexOptions.IgnoreCase);
		return regex.IsMatch (value);
	}
}
