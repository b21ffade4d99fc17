using System;
using System.Collections;
using System.Collections.Generic;

namespace LitJson
{
	/// <summary>
	/// Convenient class that allows to access <see cref="DictionaryEntry"/> properties
	/// in C# 4.0 and higher.
	/// </summary>
	/// <remarks>
	/// In C#3.0 and below, where entry must be of the type <see cref="IDictionaryEnumerator"/>,
	/// because of the auto-generated property <see cref="DictionaryEntry.Value"/>.
	/// </remarks>
	internal class OrderedDictionaryEnumerator :
		IEnumerator, IDictionaryEnumerator
	{
		IEnumerator<KeyValuePair<String, JsonData>> list_enumerator;


		public OrderedDictionaryEnumerator (IEnumerator<KeyValuePair<String, JsonData>> enumerator)
		{
			list_enumerator = enumerator;
		}

		public Object Current {
			get { return Entry; }
		}

		public DictionaryEntry Entry {
			get {
				KeyValuePair<String, JsonData> curr = list_enumerator.Current;
				return new DictionaryEntry (curr.Key, curr.Value);
			}
		}

		public Object Key {
			get { return list_enumerator.Current.Key; }
		}

		public Object Value {
			get { return list_enumerator.Current.Value; }
		}

		public Boolean MoveNext ()
		{
			return list_enumerator.MoveNext ();
		}

		public void Reset ()
		{
			list_enumerator.Reset ();
		}
	}
}
