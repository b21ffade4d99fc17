using System;

public interface FieldInterface
{
	bool isSatisfiedBy (DateTime date, string value);

	FieldInterface increment (ref DateTime date, bool invert = false);

	bool validate (string value);
}
