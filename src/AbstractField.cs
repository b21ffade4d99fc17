/*
 * Decides whether one date component, passed as a numeric string, satisfies one cron field term.
 * isSatisfied tries the step form ("a/b", "a-b/c") first, then a range "a-b", then "*" or an exact
 * number. Subclasses turn a DateTime into that component, step dates for the scheduler through
 * increment, and check term syntax in validate.
 */
using System;

public abstract class AbstractField : FieldInterface
{
	public bool isSatisfied (string dateValue, string value)
	{
		// Step form is tested first because a term such as "10-20/5" also contains '-'.
		if (isIncrementsOfRanges(value)) {
			return isInIncrementsOfRanges (dateValue, value);
		}
		if (isRange (value)) {
			return isInRange (dateValue, value);
		}
		// Exact match compares numbers, so "05" equals "5".
		int number;
		return value == "*" || (int.TryParse (value, out number) && number == System.Convert.ToInt32 (dateValue));
	}

	public bool isRange (string value)
	{
		return value.IndexOf ('-') >= 0;
	}

	public bool isIncrementsOfRanges (string value)
	{
		return value.IndexOf ('/') >= 0;
	}

	/// <summary>
	/// Bounds are inclusive: "3-7" holds 3 and 7.
	/// </summary>
	public bool isInRange (string dateValue, string value)
	{
		string[] values = value.Split ('-');

		return System.Convert.ToInt32 (dateValue) >= System.Convert.ToInt32 (values [0]) &&
			System.Convert.ToInt32 (dateValue) <= System.Convert.ToInt32 (values [1]);
	}

	public bool isInIncrementsOfRanges (string dateValue, string value)
	{
		string[] values = value.Split ('/');
		
		int _incrementStep = (values [1] != null) ? System.Convert.ToInt32 (values [1]):0;
		int _dateValue = System.Convert.ToInt32 (dateValue);
		
		if (values [0] == "*" || values [0] == "0") {
			if (_incrementStep != 0) {
				return _dateValue % _incrementStep == 0;
			}
		}

		string[] rangeValues = values [0].Split ('-');
		int _rangeBegin = System.Convert.ToInt32 (rangeValues [0]);
		// Without '-' the range runs from the start up to the tested value, so "5/10" walks 5, 15,
		// 25: 25 passes, 20 fails.
		int _rangeEnd = (rangeValues.Length > 1 && rangeValues [1] != null) ? System.Convert.ToInt32 (rangeValues [1]) : _dateValue;
		
		if (_dateValue < _rangeBegin || _dateValue > _rangeEnd) {
			return false;
		}
		
		// A zero step matches only the range start, and returning here stops the loop below from
		// stepping by zero.
		if(_dateValue > _rangeBegin && 0 == _incrementStep)
			return false;
		
		// "10-20/5" against 15 walks 10, then 15, and returns true.
		for (int i = _rangeBegin; i <= _rangeEnd; i += _incrementStep) {
			if (i == _dateValue) {
				return true;
			}
		}
		return false;
	}

	// It checks whether the date satisfies the value of this field
	public abstract bool isSatisfiedBy (DateTime date, string value);

	// Get the current or next valid value of this field
	public abstract FieldInterface increment (ref DateTime date, bool invert = false);

	// Check this value is validation or nor
	public abstract bool validate (string value);
}
