/*
 * Enemy that restores player HP when hit. The amount comes from stage data, with a separate
 * smaller value when isSmall is set. dropMessage previews the gain capped at the player's maximum,
 * and Hit applies it, animates the menu HP gauge and destroys the enemy.
 */
using UnityEngine;
using Puzzle;

public class EnemyHp : Enemy
{
    [SerializeField]
    private bool isSmall;

    private int amount
    {
        get
        {
            return (isSmall) ? Data.stage.EnemySHP : Data.stage.EnemyHP;
        }
    }

    public override string enemyName
    {
        get { return "キューリー"; }
    }

    public override TYPE enemyType
    {
        get
        {
            TYPE tmp = TYPE.HP;
            if (isHit)
            {
                tmp = TYPE.NONE;
            }
            return tmp;
        }
    }

    public override string dropMessage
    {
        get
        {
            string t = string.Empty;
            // Caps the gain at the room left below the maximum: with maximum 100, current 95 and
            // amount 20, drop becomes 5. At full HP it is 0 and the already-full text is used. It
            // reads current hp, so it matches the gain only when read before Hit.
            int drop = amount;
            if (Data.player.hp + drop > Data.player.HP)
            {
                drop = Data.player.HP - Data.player.hp;
            }

            if (drop == 0)
            {
                t = "しかしHPはすでに満タンだ";
            }
            else
            {
                t = string.Format("HPが{0}回復した", drop);
            }
            return t;
        }
    }

    private Menu _menu;
    private Menu menu
    {
        get
        {
            if (_menu == null)
            {
                // Looked up once by the Menu tag, then cached.
                _menu = GameObject.FindGameObjectWithTag("Menu").GetComponent<Menu>();
            }
            return _menu;
        }
    }

    public override bool Hit()
    {
        // The old value is kept so the animation runs from it to the new total.
        int hp = Data.player.hp;
        Data.player.hp += amount;
        if (menu != null)
        {
            menu.StartHPAnim(hp, Data.player.hp);
        }
        Destroy();

        return false;
    }
}
