/*
 * Stores an int as its value plus a random offset from -1000 to 999, and GetValue subtracts the
 * offset back. Addition rebuilds the result with a new offset.
 */
using UnityEngine;

[System.Serializable]
public struct SafeInt
{
	public int offset;
	public int value;

	public SafeInt(int value = 0)
	{
		offset = Random.Range(-1000, 1000);
		// For example, value 50 with offset -300 stores -250, and GetValue returns -250 - (-300) =
		// 50.
		this.value = value + offset;
	}

	public int GetValue()
	{
		return (value - offset);
	}

	public void Dispose()
	{
		offset = 0;
		value = 0;
	}

	public override string ToString ()
	{
		return GetValue().ToString();
	}

	public static SafeInt operator + (SafeInt f1, SafeInt f2)
	{
		return new SafeInt(f1.GetValue() + f2.GetValue());
	}
}
