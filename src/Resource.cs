/*
 * Wraps one double amount that is reset to 0 whenever a change makes it NaN, and provides static
 * helpers that turn large numbers and time spans into short display strings. Each resource is
 * stored as a single double, written and read back without any version check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class Resource
{
	public const string NUMERICAL_NORMAL_FORMAT = "{0:0.##}{1}";
	public const string E_SCIENTIFIC_FULL_FORMAT = "{0:0.##e0}";
	public const string E_SCIENTIFIC_SHORT_FORMAT = "{0:0.##}";
	public const string E_ENGINEERING_FULL_FORMAT = "{0:0.##}e{1}";
	public const string E_ENGINEERING_SHORT_FORMAT = "{0:0.##}";
	public const string TIME_SPAN_DAYS_FORMAT = "{0}.{1:00}:{2:00}:{3:00}";
	public const string TIME_SPAN_HOURS_FORMAT = "{0:#0}:{1:00}:{2:00}";
	public const string TIME_SPAN_MINUTES_FORMAT = "{0:#0}:{1:00}";
	public const string TIME_SPAN_SECONDS_FORMAT = "{0:#0}";

	public const short TIME_SPAN_FULL = 2;
	public const short TIME_SPAN_HOURS = 1;
	public const short TIME_SPAN_DEFAULT = 0;

	/// <summary>
	/// Entry i is the suffix for 1000 to the power i; past the last entry, index 27, the formatter
	/// uses "TN".
	/// </summary>
	private static readonly List<string> numberAbbreviations = new List<string>
	{
		"",
		"K",//Thousand
		"M",//Million
		"B",//Billion
		"T",//Trillion
		"Qa",//Quadrillion
		"Qu",//Quintillion
		"Sx",//Sextillion
		"Sp",//Septillion
		"Oc",//Octillion
		"No",//Nonillion
		"De",//Decillion
		"Ud",//Undecillion
		"Dd",//Duodecillion
		"Tr",//Tredecillion
		"Qad",//Quattuordecillion
		"Qud",//Quindecillion
		"Sxd",//Sexdecillion
		"Spd",//Septendecillion
		"Od",//Octodecillion
		"Nov",//Novemdecillion
		"Vg",//Vigintillion
		"Ce",
		"Un",
		"Du",
		"Trc",
		"Dc",
		"Und",
	};

	private double resourceValue = 0;

	public Resource()
	{
		resourceValue = 0;
	}

	public void increase(double amount)
	{
		resourceValue += amount;
		// Adding opposite infinities gives NaN, which is turned into 0 rather than kept.
		if (Double.IsNaN(resourceValue))
		{
			resourceValue = 0;
		}
	}

	public void decrease(double amount)
	{
		resourceValue -= amount;
		if (Double.IsNaN(resourceValue))
		{
			resourceValue = 0;
		}
	}

	public double GetVal()
	{
		return resourceValue;
	}

	public static double Sum(double a, double b)
	{
		double sum = a + b;
		if (double.IsNaN(sum))
			sum = 0;
		return sum;
	}

	public static string FormatNumberNormalNotation(double num)
	{
		if (double.IsInfinity(num))
			return num.ToString();

		int index = 0;
		// Divides by 1000 per step, e.g. 1,234,567 takes two steps to 1.234567 and prints "1.23M";
		// negative values never enter the loop.
		while (num >= 1000)
		{
			index++;
			num /= 1000;
		}
		if (index < numberAbbreviations.Count)
			return String.Format(NUMERICAL_NORMAL_FORMAT, num, numberAbbreviations[index]);
		return String.Format(NUMERICAL_NORMAL_FORMAT, num, "TN");
	}

	public static string FormatNumberEScientificNotation(double num)
	{
		if (double.IsInfinity(num))
			return num.ToString();

		// Values from 1000 up use mantissa and exponent, e.g. 12345 prints "1.23e4"; smaller ones
		// print plainly, e.g. 999.5.
		if (num > 999.999999999)
			return String.Format(E_SCIENTIFIC_FULL_FORMAT, num);

		return String.Format(E_SCIENTIFIC_SHORT_FORMAT, num);
	}

	public static string FormatNumberEEngineeringNotation(double num)
	{
		if (double.IsInfinity(num))
			return num.ToString();

		int exponent = 0;
		// Steps the exponent by three so it stays a multiple of 3, e.g. 1,234,567 becomes 1.234567
		// with exponent 6 and prints "1.23e6".
		while (num >= 1000)
		{
			exponent += 3;
			num /= 1000;
		}
		if (exponent > 0)
			return String.Format(E_ENGINEERING_FULL_FORMAT, num, exponent);

		return String.Format(E_ENGINEERING_SHORT_FORMAT, num);
	}

	public static string FormatNumber(double num, ushort eNotation)
	{
		// 1 selects scientific, 2 engineering, any other value the suffix notation.
		if (eNotation == 1)
			return FormatNumberEScientificNotation(num);
		if (eNotation == 2)
			return FormatNumberEEngineeringNotation(num);
		return FormatNumberNormalNotation(num);
	}

	public static string FormatTimeSpan(TimeSpan ts, short startFormatFrom = TIME_SPAN_DEFAULT)
	{
		// Starts from the largest nonzero unit, e.g. 5 min 7 s prints "5:07"; passing
		// TIME_SPAN_HOURS gives "0:05:07" and TIME_SPAN_FULL gives "0.00:05:07".
		if (ts.Days != 0 || startFormatFrom == TIME_SPAN_FULL)
			return String.Format(TIME_SPAN_DAYS_FORMAT, ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
		if (ts.Hours != 0 || startFormatFrom == TIME_SPAN_HOURS)
			return String.Format(TIME_SPAN_HOURS_FORMAT, ts.Hours, ts.Minutes, ts.Seconds);
		if (ts.Minutes != 0)
			return String.Format(TIME_SPAN_MINUTES_FORMAT, ts.Minutes, ts.Seconds);
		return String.Format(TIME_SPAN_SECONDS_FORMAT, ts.Seconds);
	}

	public void reset()
	{
		resourceValue = 0f;
	}

	public void Save(BinaryWriter writer)
	{
		writer.Write(resourceValue);
	}

	public void Load(BinaryReader reader, int saveVer)
	{
		resourceValue = reader.ReadDouble();
	}
}
