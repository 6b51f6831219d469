/*
 * Pool of pickup-style objects that can send "DeadWithView" to every active object in all of its
 * inner pools at once, leaving inactive pooled objects alone.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePuPool : GamePool<GamePuPool> {

    public void KillAll()
    {
        foreach (KeyValuePair<string, GameObjPool> pair in pooldict)
        {
            for (int i = 0; i < pair.Value.pool.Count; i++)
            {
                if (pair.Value.pool[i].activeSelf)
                {
                    pair.Value.pool[i].SendMessage("DeadWithView");
                }
            }
        }
    }
}
