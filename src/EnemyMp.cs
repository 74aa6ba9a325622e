/*
 * Enemy that restores player MP when hit. The amount comes from stage data, with a separate
 * smaller value when isSmall is set. dropMessage previews the gain capped at the player's maximum,
 * and Hit applies it, animates the menu MP gauge and destroys the enemy.
 */
using UnityEngine;
using Puzzle;

public class EnemyMp : Enemy
{
    [SerializeField]
    private bool isSmall;

    private int amount
    {
        get
        {
            return (isSmall) ? Data.stage.EnemySMP : Data.stage.EnemyMP;
        }
    }

    public override string enemyName
    {
        get { return "マジナス"; }
    }

    public override TYPE enemyType
    {
        get
        {
            TYPE tmp = TYPE.MP;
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

            // Caps the gain at the room left below the maximum: with maximum 50, current 45 and
            // amount 10, drop becomes 5. At full MP it is 0 and the already-full text is used. It
            // reads current mp, so it matches the gain only when read before Hit.
            int drop = amount;
            if (Data.player.mp + drop > Data.player.MP)
            {
                drop = Data.player.MP - Data.player.mp;
            }

            if (drop == 0)
            {
                t = "しかしMPはすでに満タンだ";
            }
            else
            {
                t = string.Format("MPが{0}回復した", drop);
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
        int mp = Data.player.mp;
        Data.player.mp += amount;
        if (menu != null)
        {
            menu.StartMPAnim(mp, Data.player.mp);
        }
        Destroy();

        return false;
    }
}
