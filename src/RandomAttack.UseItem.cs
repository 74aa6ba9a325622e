using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Puzzle;
using UnityEngine;

public partial class RandomAttack
{
    /// <summary>
    /// 残っているブロックをランダムに攻撃する
    /// </summary>
    private IEnumerator UseItem()
    {
        isUse = true;
        isClick = false;
        // 1ゲームに1度だけ
        preGameID = Data.player.gameID;

        BaseUse();
        Data.player.hp -= 1;

        // Standing blocks are those whose enemy has not been hit yet, found the same way Marking
        // counts them.
        List<Block> targets = GameObject
            .FindGameObjectsWithTag( "Block" )
            .Select( x => x.GetComponent<Block>() )
            .Where( x => x.enemy != null )
            .Where( x => x.enemy.enemyType != Enemy.TYPE.NONE )
            .ToList();

        int num = Mathf.Min( Random.Range( min, max + 1 ), targets.Count );

        Hint hint = GameObject.FindGameObjectWithTag( "GameController" ).GetComponent<Hint>();

        useMessage = baseMessage;
        for( int i = 0; i < num; i++ )
        {
            int index = Random.Range( 0, targets.Count );
            Block block = targets[ index ];
            targets.RemoveAt( index );

            // The text is read before the hit, as Puzzle.Root builds its log, so dropMessage
            // reports the drop about to be taken.
            useMessage += string.Format( "{0}を倒した\n", block.enemy.enemyName );
            string drop = block.enemy.dropMessage;
            if( drop != string.Empty )
            {
                useMessage += drop + "\n";
            }

            // Same as the player's pick in Puzzle.Root: the hint is recalculated only when Hit
            // returns true.
            if( block.Hit() )
            {
                hint.ReCalc();
            }
        }

        // isUsing stays true until the message is dismissed by click, MIX or MAGIC.
        while( !isClick )
        {
            if( Input.GetMouseButtonDown( 0 ) ||
                Data.key.GetKeyDown( KeyData.KEY.MIX ) ||
                Data.key.GetKeyDown( KeyData.KEY.MAGIC ) )
            {
                isClick = true;
            }
            yield return null;
        }

        isUse = false;
    }
}
