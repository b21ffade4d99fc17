using System;
using System.Text.RegularExpressions;

public partial class FieldYear : AbstractField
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
	public override bool validate (string value)
	{
		Regex regex = new Regex (@"^[\*,\/\-0-9]+$",
		                     RegexOptions.IgnoreCase);
		return regex.IsMatch (value);
	}
}
