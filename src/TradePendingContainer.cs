/*
 * Keeps a running total of pending trade value from Add and Remove and shows its negated, taxed
 * value.
 */
using TMPro;
using UnityEngine;

public class TradePendingContainer : MonoBehaviour
{
	private ResourceContainerUI targetContainer;

	public TextMeshProUGUI display;

	private int total;

	private float tax;

	/// <summary>
	/// Tax applies only to a negative total: total -100 with tax 0.1 gives Round(-90), -90, shown
	/// as 90.
	/// </summary>
	public int sum
	{
		get
		{
			if (total < 0)
			{
				return (int)Mathf.Round(total * (1f - tax));
			}
			return total;
		}
	}

	public void Awake()
	{
		display.text = "0";
	}

	public void SetIncomeTax(float _tax)
	{
		tax = _tax;
	}

	public void Add(int _sum)
	{
		total += _sum;
		display.text = (-sum).ToString();
	}

	public void Remove(int _sum)
	{
		total -= _sum;
		display.text = (-sum).ToString();
	}

	public void Clear()
	{
		total = 0;
		display.text = "0";
	}

	public bool FinalizeTrade()
	{
		Profile.getInstance();
		return true;
	}
}
