/*
 * A pair of labels placed just beyond both ends of one grid line that show how many LEADER enemies
 * the line holds. SetHint stores the axis and block list, works out the grid cells at the two ends
 * from the first block and Data.stage.puzzleSize, positions and turns both texts there, and then
 * calls ReCalc. ReCalc recounts the stored list, so calling it again reflects changed enemy types
 * without repositioning anything.
 */
using Puzzle;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LineHintPrefab : MonoBehaviour
{
    private List<Block> targets = null;
    [SerializeField]
    private Text txt1;
    [SerializeField]
    private Text txt2;

    private LineHint.AXIS axis = LineHint.AXIS.NONE;

    public void SetHint( LineHint.AXIS axis, List<Block> blocks )
    {
        this.axis = axis;
        this.targets = blocks;

        // blocks must hold at least one entry. Only the first one is used, and only for the two
        // coordinates that stay fixed along the line.
        Vector3 min = targets[ 0 ].transform.position;
        // Stays at -one only if axis is none of X, Y or Z.
        Vector3 max = -Vector3.one;
        switch( this.axis )
        {
            // The running coordinate starts at the grid's first cell. For example, puzzleSize 4
            // with a target at (2.1, 1, 3) gives min (0, 1, 3) and max (3, 1, 3).
            case LineHint.AXIS.X:
                min.x = 0.0f;
                min.y = Mathf.RoundToInt( min.y );
                min.z = Mathf.RoundToInt( min.z );
                max = min + ( float )( Data.stage.puzzleSize - 1 ) * Vector3.right;
                break;

            // Along Y the line starts at the top cell, puzzleSize - 1, and max runs down to 0.
            case LineHint.AXIS.Y:
                min.x = Mathf.RoundToInt( min.x );
                min.y = Data.stage.puzzleSize - 1;
                min.z = Mathf.RoundToInt( min.z );
                max = min + ( float )( Data.stage.puzzleSize - 1 ) * Vector3.down;
                break;

            case LineHint.AXIS.Z:
                min.x = Mathf.RoundToInt( min.x );
                min.y = Mathf.RoundToInt( min.y );
                min.z = 0.0f;
                max = min + ( float )( Data.stage.puzzleSize - 1 ) * Vector3.forward;
                break;
        }

        switch( this.axis )
        {
            case LineHint.AXIS.X:
                // Each label sits 0.52 units beyond its end cell along the line, giving (-0.52, 1,
                // 3) and (3.52, 1, 3) for the X example.
                txt1.transform.position = min + Vector3.left * 0.52f;
                txt1.transform.rotation = Quaternion.Euler( new Vector3( 0.0f, 89.0f, 0.0f ) );
                txt2.transform.position = max + Vector3.right * 0.52f;
                txt2.transform.rotation = Quaternion.Euler( new Vector3( 0.0f, 269.0f, 0.0f ) );
                break;

            case LineHint.AXIS.Y:
                txt1.transform.position = min + Vector3.up * 0.52f;
                txt1.transform.rotation = Quaternion.Euler( new Vector3( 89.0f, 0.0f, 0.0f ) );
                txt2.transform.position = max + Vector3.down * 0.52f;
                txt2.transform.rotation = Quaternion.Euler( new Vector3( 269.0f, 0.0f, 0.0f ) );
                break;

            case LineHint.AXIS.Z:
                txt1.transform.position = min + Vector3.back * 0.52f;
                txt1.transform.rotation = Quaternion.Euler( new Vector3( 0.0f, 0.0f, 0.0f ) );
                txt2.transform.position = max + Vector3.forward * 0.52f;
                txt2.transform.rotation = Quaternion.Euler( new Vector3( 0.0f, 180.0f, 0.0f ) );
                break;
        }

        ReCalc();
    }

    public void ReCalc()
    {
        int cnt = 0;
        foreach( var t in targets )
        {
            if( t.enemy.enemyType == Enemy.TYPE.LEADER )
            {
                cnt++;
            }
        }

        string format = string.Empty;
        // Lines holding any leader are drawn red with rich text tags and empty lines black; both
        // labels show the same text.
        if( cnt > 0 )
        {
            format = "<color=red>{0}</color>";
        }
        else
        {
            format = "<color=black>{0}</color>";
        }

        txt1.text = string.Format( format, cnt );
        txt2.text = string.Format( format, cnt );
    }
}
