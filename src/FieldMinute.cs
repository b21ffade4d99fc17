/*
 * Matches a date's minute through isSatisfied. It steps a date by exactly one minute either way
 * and accepts only terms made of digits and * , / -.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

public class FieldMinute : AbstractField
{
	public FieldMinute ()
	{
	}

	public override bool isSatisfiedBy (DateTime date, string value)
	{
		return isSatisfied (date.Minute.ToString (), value);
	}

	public override FieldInterface increment (ref DateTime date, bool invert = false)
	{
		if (invert) {
			date = date.AddMinutes (-1);
		} else {
			date = date.AddMinutes (1);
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
