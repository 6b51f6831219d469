/*
 * Shared static values: version name and number, item and coin caps of 99999999, and the item
 * level cap of 5 that the shop rows check.
 */
using UnityEngine;

public class GameCommon : MonoBehaviour
{
	public static readonly string vername = "arc.traed";
	public static readonly int ver =1;
    public static int maxitemcount = 99999999;
    public static int maxcoincount = 99999999;

    public static int maxLevel = 5;
}
