/*
 * A healing item usable at both times. Each use adds Data.player.MagicHP to hp, animates the HP
 * display on the Puzzle.Menu of the object tagged "Menu" when one is found, and reports the amount
 * actually gained. isUsing stays true until a click, MIX or MAGIC press.
 */
using UnityEngine;
using System.Collections;

public class TurnPlus : Item
{
    [SerializeField]
    private int amount { get { return Data.player.MagicHP; } }

    private int cureHp;
    private Puzzle.Menu _menu;

    private bool isUse;

    public override string itemName
    {
        get { return "キュール"; }
    }

    public override string itemKey
    {
        get { return "HPUP"; }
    }

    public override string explanation
    {
        get { return string.Format("HPが{0}回復します",amount); }
    }

    public override bool isUsing
    {
        get { return isUse; }
    }

    public override string useExplanation
    {
        get
        {
            string s = baseMessage;
            if(cureHp == 0)
            {
                s += "しかしHPはすでに満タンだ";
            }
            else
            {
                s += string.Format("HPが{0}回復した", cureHp);
            }

            return s;
        }
    }

    public override void Use()
    {
        BaseUse();
        StartCoroutine(UseItem());
    }

    public override USE useTime
    {
        get { return USE.BOTH; }
    }

    Puzzle.Menu menu
    {
        get
        {
            // The menu is searched for only until it is found, and then cached.
            if(_menu == null)
            {
                _menu = GameObject.FindGameObjectWithTag("Menu").GetComponent<Puzzle.Menu>();
            }
            return _menu;
        }
    }

    private IEnumerator UseItem()
    {
        isUse = true;
        // cureHp holds the old hp first, so the animation can run from old to new.
        cureHp = Data.player.hp;
        Data.player.hp += amount;
        if(menu != null)
        {
            menu.StartHPAnim(cureHp, Data.player.hp);
        }
        // The gain is read back from hp rather than taken from amount. For example, hp 8 plus 5
        // reading back as 10 reports 2, and a gain of 0 selects the full-HP message.
        cureHp = Data.player.hp - cureHp;
        while (true)
        {
            if (Input.GetMouseButtonDown(0) || Data.key.GetKeyDown(KeyData.KEY.MIX) || Data.key.GetKeyDown(KeyData.KEY.MAGIC))
            {
                break;
            }
            yield return null;
        }
        isUse = false;
    }
}
