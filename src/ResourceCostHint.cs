/*
 * Shows a hint with up to one icon per resourceImage entry for each cost (gold, guild tickets or
 * items), coloured by whether the player can afford it. Static helpers check and pay a cost list.
 * A resource-type record uses its id to pick tickets or gold; an item-type record uses its id as
 * the item key. Purchase deducts without checking, so CanAfford has to be called first to prevent
 * overspending.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResourceCostHint : BasicHint
{
	public struct ResourceCostRecord
	{
		public enum resType
		{
			resource,
			item
		}

		public readonly int amount;

		public readonly string id;

		public readonly resType rType;

		public ResourceCostRecord(int _amount, resType _rType, string _id)
		{
			id = _id;
			amount = _amount;
			rType = _rType;
		}
	}

	/// <summary>
	/// Only this id is charged as guild tickets; every other resource id is charged as gold.
	/// </summary>
	public const string RESOURCE_TICKET_ID = "guild_ticket";

	public Color affordableColor;

	public Color cannotAffordColor;

	private float descTextBaseY;

	public Sprite coinSprite;

	public Sprite ticketSprite;

	public Image[] resourceImage;

	/// <summary>
	/// Y positions for three icon slots; Init places the icons from these according to the cost
	/// count.
	/// </summary>
	private static readonly float[] baseYPos = new float[] { -22f, -64f, -108f };

	/// <summary>
	/// Returns false at the first cost that cannot be paid, and true for an empty array. Amounts
	/// are checked one by one and not summed: two gold costs of 60 both pass with 100 gold.
	/// </summary>
	public static bool CanAfford(ResourceCostRecord[] costs, ResourceHolder resources, ResourceContainer items)
	{
		for (int i = 0; i < costs.Length; i++)
		{
			if (costs[i].rType == ResourceCostRecord.resType.resource)
			{
				switch (costs[i].id)
				{
				case RESOURCE_TICKET_ID:
					if (resources.GetValue(ResourceHolder.RESOURCE_TYPE.GUILD_TICKET) < costs[i].amount)
					{
						return false;
					}
					break;
				default:
					if (resources.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD) < costs[i].amount)
					{
						return false;
					}
					break;
				}
			}
			else if (costs[i].rType == ResourceCostRecord.resType.item && !items.hasAmount(costs[i].id, costs[i].amount))
			{
				return false;
			}
		}
		return true;
	}

	public static void Purchase(ResourceCostRecord[] costs, ResourceHolder playerFunds, ResourceContainer playerResources)
	{
		for (int i = 0; i < costs.Length; i++)
		{
			if (costs[i].rType == ResourceCostRecord.resType.item)
			{
				playerResources.RemoveItem(costs[i].id, costs[i].amount, true);
			}
			else if (costs[i].id == RESOURCE_TICKET_ID)
			{
				playerFunds.ChangeResourceBy(ResourceHolder.RESOURCE_TYPE.GUILD_TICKET, -costs[i].amount);
			}
			else
			{
				playerFunds.ChangeResourceBy(ResourceHolder.RESOURCE_TYPE.GOLD, -costs[i].amount);
			}
		}
	}

	/// <summary>
	/// Only the first resourceImage.Length costs are shown, and unused icons are hidden. The body
	/// text's offsets then change with the cost count before ShowHint displays it.
	/// </summary>
	public void Init(string _header, string _text, ResourceCostRecord[] costs, ResourceHolder playerFunds, ResourceContainer playerResources)
	{
		for (int i = 0; i < resourceImage.Length; i++)
		{
			if (costs.Length > i)
			{
				resourceImage[i].gameObject.SetActive(true);
				// The amount label is the first TextMeshProUGUI under the icon.
				TextMeshProUGUI amountLabel = resourceImage[i].GetComponentInChildren<TextMeshProUGUI>();
				bool affordable;
				if (costs[i].rType == ResourceCostRecord.resType.item)
				{
					resourceImage[i].sprite = ResourceLoader.activeLoader.GetResource(costs[i].id).icon;
					affordable = playerResources.hasAmount(costs[i].id, costs[i].amount);
				}
				else if (costs[i].id == RESOURCE_TICKET_ID)
				{
					resourceImage[i].sprite = ticketSprite;
					affordable = playerFunds.GetValue(ResourceHolder.RESOURCE_TYPE.GUILD_TICKET) >= costs[i].amount;
				}
				else
				{
					resourceImage[i].sprite = coinSprite;
					affordable = playerFunds.GetValue(ResourceHolder.RESOURCE_TYPE.GOLD) >= costs[i].amount;
				}
				amountLabel.color = affordable ? affordableColor : cannotAffordColor;
				amountLabel.text = costs[i].amount.ToString();
			}
			else
			{
				resourceImage[i].gameObject.SetActive(false);
			}
		}
		RectTransform textTransform = text.rectTransform;
		if (costs.Length == 0)
		{
			// From no costs to three, the text's bottom offset rises from 120 to 165 and its top
			// from -110 to -75, which moves the text up.
			textTransform.offsetMin = new Vector2(textTransform.offsetMin.x, 120f);
			textTransform.offsetMax = new Vector2(textTransform.offsetMax.x, -110f);
		}
		else if (costs.Length == 1)
		{
			// A single icon sits at the middle position, -64.
			resourceImage[0].rectTransform.anchoredPosition = new Vector2(resourceImage[0].rectTransform.anchoredPosition.x, baseYPos[1]);
			textTransform.offsetMin = new Vector2(textTransform.offsetMin.x, 145f);
			textTransform.offsetMax = new Vector2(textTransform.offsetMax.x, -95f);
		}
		else if (costs.Length == 2)
		{
			// Two icons split the span into thirds: (-22 + -108) / 3 is about -43.3, and twice
			// that is about -86.7.
			resourceImage[0].rectTransform.anchoredPosition = new Vector2(resourceImage[0].rectTransform.anchoredPosition.x, (baseYPos[0] + baseYPos[2]) / 3f);
			resourceImage[1].rectTransform.anchoredPosition = new Vector2(resourceImage[1].rectTransform.anchoredPosition.x, (baseYPos[0] + baseYPos[2]) * 2f / 3f);
			textTransform.offsetMin = new Vector2(textTransform.offsetMin.x, 155f);
			textTransform.offsetMax = new Vector2(textTransform.offsetMax.x, -85f);
		}
		else
		{
			for (int i = 0; i < resourceImage.Length; i++)
			{
				// Indexes baseYPos by image index, so this holds for up to three images.
				resourceImage[i].rectTransform.anchoredPosition = new Vector2(resourceImage[i].rectTransform.anchoredPosition.x, baseYPos[i]);
			}
			textTransform.offsetMin = new Vector2(textTransform.offsetMin.x, 165f);
			textTransform.offsetMax = new Vector2(textTransform.offsetMax.x, -75f);
		}
		ShowHint(_header, _text);
	}
}
