using System;
using System.Text.RegularExpressions;

public class FieldYear : AbstractField
{
	public FieldYear ()
	{
	}

	/// <summary>
	/// Matches the full year number as text, so values use all four digits.
	/// </summary>
	public override bool isSatisfiedBy (DateTime date, string value)
	{
		return isSatisfied (date.Year.ToString (), value);
	}

	/// <summary>
	/// Backwards lands on December 31 23:59 of the previous year, forwards on January 1 00:00 of
	/// the next.
	/// </summary>
	public override FieldInterface increment (ref DateTime date, bool invert = false)
	{
		if (invert) {
			date = new DateTime (date.Year - 1, 12, 31, 23, 59, 0, date.Kind);
		} else {
			date = new DateTime (date.Year + 1, 1, 1, 0, 0, 0, date.Kind);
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
