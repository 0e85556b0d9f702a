/*
 * Holds one shared string constant and no other members.
 */
using UnityEngine;

public class CharacterPortraitStrings : MonoBehaviour {
	public const string CARROT_CHAR = "carrot";
}
