using UnityEngine;

/// <summary>
/// Shield whose life equals the shield item's level.
/// </summary>
public class GameShield : MonoBehaviour {

    public GameObject shieldimg;
    public tk2dSprite shieldsprite;
    public tk2dSprite shieldsprite2;

    private bool shieldEnable = false;
    public int Life = 1;

	// Use this for initialization
	void Start () {
        // Clears any red tint left from earlier damage.
        shieldsprite.color = new Color(1f, 1f, 1f, 1f);
        shieldsprite2.color = new Color(1f, 1f, 1f, 1f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public bool isShieldEnable()
    {
        return shieldEnable;
    }

    public void ShieldEnable(bool enable)
    {
        // Life and the white tint are reloaded on every enable. A level of 3 absorbs three hits:
        // 3→2, then 2→1 with the red tint, then 1→0 broken.
        Life = GameData.Instance.GetItemData("shield").lv;
        shieldsprite.color = new Color(1f, 1f, 1f, 1f);
        shieldsprite2.color = new Color(1f, 1f, 1f, 1f);
        shieldEnable = enable;
        ShowShield(enable);
    }

    public void CheckLife()
    {
        if (Life <= 0)
        {
            ShowShield(false);
        }
        else
        {
            ShowShield(true);
        }
    }

    public void Hurt()
    {
        Life--;
        if (Life <= 0)
        {
            shieldimg.SendMessage("Broken");
        }
        else
        {
            shieldimg.SendMessage("Hurt");
            if (Life <= 1)
            {
                shieldsprite.color = new Color(1f, 0.6f, 0.6f, 1f);
                shieldsprite2.color = new Color(1f, 0.6f, 0.6f, 1f);
            }
        }
    }

    public bool IsBroken()
    {
        return Life <= 0;
    }

    private void ShowShield(bool show)
    {
        shieldimg.SetActive(show);
    }
}
