/*
 * Gives effect objects their own pool type through GamePool.
 */
using UnityEngine;

public class GameEffectPool : GamePool<GameEffectPool>
{
}
