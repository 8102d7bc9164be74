/*
 * Represents large non-negative amounts in scientific notation, as a float mantissa times ten to
 * an int power. Arithmetic builds a result and calls Normalize to bring the mantissa back into [1,
 * 10); zero is stored as value 0 and power 0. Comparisons rank by power first and mantissa second,
 * which relies on that normalized form. BigNumTests runs a sample chain of operations only in
 * debug builds.
 */
using System;
using UnityEngine;

public class BigNum
{
	/// <summary>
	/// Powers below 9 count as small enough to convert to a plain float.
	/// </summary>
	private const int smallNumberPowCutoff = 9;

	public BigNum(BigNum num)
	{
		value = num.value;
		pow = num.pow;
	}

	/// <summary>
	/// Stores value and pow exactly as given, without normalizing.
	/// </summary>
	public BigNum(float value, int pow)
	{
		this.value = value;
		this.pow = pow;
	}

	public BigNum(int smallNum)
	{
		if (smallNum <= 0)
		{
			pow = 0;
			value = 0;
		}
		else
		{
			// For example, 3900000 gives pow = floor(log10) = 6 and value 3.9. Zero and negative
			// inputs become 0 * 10^0.
			pow = (int)System.Math.Floor(Mathf.Log10(smallNum));
			value = smallNum / (float)System.Math.Pow(10d, pow);
		}
	}

	public BigNum(float smallNum)
	{
		if (smallNum <= 0)
		{
			pow = 0;
			value = 0;
		}
		else
		{
			pow = (int)System.Math.Floor(Mathf.Log10(smallNum));
			value = smallNum / (float)System.Math.Pow(10d, pow);
		}
	}

	public float value { get; private set; }
	public int pow { get; private set; }


	public BigNum Multiply(float num)
	{
		if (num == 0 || value == 0)
		{
			return new BigNum(0);
		}

		float newValue = value * num;

		var bn = new BigNum(newValue, pow);
		bn.Normalize();

		return bn;
	}

	public BigNum Multiply(BigNum num)
	{
		// Mantissas multiply and powers add: 2e3 * 5e4 gives 10e7, which Normalize turns into 1e8.
		int newPow = pow + num.pow;
		float newValue = value * num.value;

		var bn = new BigNum(newValue, newPow);
		bn.Normalize();

		return bn;
	}

	public BigNum Divide(BigNum num)
	{
		if (value == 0)
		{
			return new BigNum(0);
		}

		int newPow = pow - num.pow;
		float newValue = value / num.value;

		var bn = new BigNum(newValue, newPow);
		bn.Normalize();

		return bn;
	}

	//big number math

	public BigNum Sqrt()
	{
		int newPow = pow;
		float newValue = value;
		// An odd power is made even by moving one factor of ten into the mantissa: 4e5 becomes
		// 40e4, whose root is about 6.32e2.
		if (pow % 2 != 0)
		{
			newPow--;
			newValue *= 10;
		}
		newPow /= 2;
		newValue = Mathf.Sqrt(newValue);
		BigNum bn = new BigNum(newValue, newPow);
		bn.Normalize();
		return bn;
	}

	public BigNum Add(BigNum num)
	{
		if (value == 0)
		{
			return num;
		}

		// The argument's mantissa is scaled to this number's power before adding, so 5e3 + 2e1
		// gives 5 + 2/10^2 = 5.02e3.
		if (num.value > 0)
		{
			int newPow = pow - num.pow;
			float newValue = num.value / (float)System.Math.Pow(10d, newPow);
			newValue = value + newValue;
			BigNum bn = new BigNum(newValue, pow);
			bn.Normalize();
			return bn;
		}
		return this;
	}

	public BigNum Subtract(BigNum num)
	{
		if (num.value == 0)
		{
			return new BigNum(this);
		}

		// The result is clamped at zero instead of going negative.
		if (num.IsGreaterThan(this))
		{
			return new BigNum(0);
		}

		int newPow = pow - num.pow;
		float newValue = num.value / (float)System.Math.Pow(10d, newPow);
		newValue = value - newValue;
		BigNum bn = new BigNum(newValue, pow);
		bn.Normalize();
		return bn;
	}

	public bool IsSmallNumber()
	{
		return pow < smallNumberPowCutoff;
	}

	public float GetSmallNumber()
	{
		return value * (float)Math.Pow(10d, pow);
	}

	private void Normalize()
	{
		if (value == 0)
		{
			pow = 0;
			return;
		}

		// Moves whole powers of ten between mantissa and power, so 11.7e9 becomes 1.17e10 and
		// 0.5e3 becomes 5e2.
		if (value >= 10 || value < 1)
		{
			int newPow = (int)Math.Floor(Mathf.Log10(value));
			pow += newPow;
			value = value / (float)Math.Pow(10d, newPow);
		}
	}

	public override string ToString()
	{
		return value.ToString() + " *10 ^" + pow.ToString();
	}

	public bool NonZero()
	{
		// Numbers with a power of 9 or more count as non-zero without being converted.
		return IsSmallNumber() ? GetSmallNumber() > 0 : true;
	}

	public bool IsGreaterThan(BigNum compared)
	{
		// Zero is stored with power 0, so it ranks by value alone against a fraction.
		if (value == 0 || compared.value == 0)
		{
			return value > compared.value;
		}
		if (pow > compared.pow)
		{
			return true;
		}
		if (pow < compared.pow)
		{
			return false;
		}
		if (value > compared.value)
		{
			return true;
		}
		if (value < compared.value)
		{
			return false;
		}

		return false;
	}

	public bool IsEqualTo(BigNum compared)
	{
		return pow == compared.pow && value == compared.value;
	}

	public BigNum RoundToEven()
	{
		// Rounds the mantissa to pow % 3 decimal places, so 1.2345e4 keeps one decimal and becomes
		// 1.2e4.
		return new BigNum((float)System.Math.Round(value, pow % 3), pow);
	}
}

class BigNumTests : MonoBehaviour
{

	const float epsilon = 0.00001f;


	public void Start()
	{
		if (Debug.isDebugBuild)
		{
			BigNum test = new BigNum(1f);
			test = new BigNum(3900000);		// 3.9 e6
			test = test.Multiply(1000f);	// 3.9 e9
			test = test.Multiply(3);		// 11.7 e9 -> 1.17 e10
		}
	}

	/// <summary>
	/// Uses relative error for ordinary values, and absolute error when either side is zero or the
	/// difference is tiny.
	/// </summary>
	public static bool nearlyEqual(float a, float b, float epsilon)
	{
		float absA = Math.Abs(a);
		float absB = Math.Abs(b);
		float diff = Math.Abs(a - b);

		if (a == b)
		{ // shortcut, handles infinities
			return true;
		}
		else if (a == 0 || b == 0 || diff < float.Epsilon)
		{
			// a or b is zero or both are extremely close to it
			// relative error is less meaningful here
			return diff < epsilon;
		}
		else
		{ // use relative error
			return diff / (absA + absB) < epsilon;
		}
	}
}
