/*
 * Orbits the camera around the centre of the cubic puzzle, holding its place as polar values
 * (distance, angle from vertical, azimuth) in posPol. LateUpdate applies any queued mode at the
 * start of the frame. IDLE reads the axes, KEY eases from start to goal over rotTime and then goes
 * back to IDLE, and WAIT ignores input. SetPos turns posPol into the transform after each change.
 * Each time IDLE is entered, the current posPol is added to the current stage's cameraPositions if
 * it is not already there.
 */
using UnityEngine;

namespace Puzzle
{
    public class CameraControl : MonoBehaviour
    {
        //===================================
        // 変数
        //===================================
        float timer;

        /// <summary>
        /// x is distance, y is degrees from straight up, z is azimuth in degrees, as read by
        /// SetPos.
        /// </summary>
        Vector3 posPol = new Vector3( 15.0f, 60.0f, 225.0f );
        /// <summary>
        /// Picked by puzzleSize-2, clamped to the array: a size of 3 gives 15, and a size of 9
        /// clamps to index 3 and gives 23.
        /// </summary>
        float[] posPolR = new float[] { 10, 15, 19, 23 };
        Vector3 target = Vector3.zero;

        MODE mode = MODE.NONE;
        MODE nextMode = MODE.NONE;
        MODE waitMode = MODE.NONE;

        Vector2 keyInfo = Vector2.zero;
        Vector3 start = Vector3.zero;
        Vector3 goal = Vector3.zero;
        float rotTime = 0.3f;


        //===================================
        // 処理
        //===================================
        public bool isActive{
            get { return mode != MODE.WAIT; }
            set {
                if( value ){
                    if( mode == MODE.WAIT ) nextMode = MODE.IDLE;
                } else {
                    // During a KEY rotation the wait is parked in waitMode, so the rotation still
                    // finishes first.
                    if( mode == MODE.IDLE ) nextMode = MODE.WAIT;
                    else waitMode = MODE.WAIT;
                }
            }
        }

        //--------------------------------------
        // 初期化
        //--------------------------------------
        void Start()
        {
            // Cells sit at 0..size-1, so a size of 3 gives a centre of (1,1,1).
            target = Vector3.one * (Data.puzzle.puzzleSize - 1) * 0.5f; //中心
            posPol.x = posPolR[Mathf.Clamp( Data.puzzle.puzzleSize - 2, 0, posPolR.Length - 1 )]; //カメラ距離設定

            SetPos();

            nextMode = MODE.IDLE;
        }
        void LateUpdate()
        {
            timer += Time.deltaTime;

            //モード変更
            if( waitMode != MODE.NONE && mode == MODE.IDLE ){
                nextMode = waitMode;
                waitMode = MODE.NONE;
            }
            if( nextMode != MODE.NONE ){
                mode = nextMode;
                nextMode = MODE.NONE;

                // Resetting the timer makes KEY interpolation start from r = 0.
                timer = 0;
                switch( mode ){
                    case MODE.IDLE:
                        if( Data.player.stageNum >= 0 && Data.player.stageNum < Data.player.stages.Count && !Data.player.stages[Data.player.stageNum].cameraPositions.Contains( posPol ) ){
                            Data.player.stages[Data.player.stageNum].cameraPositions.Add( posPol );
                        }
                        break;
                    case MODE.KEY:
                        start = posPol;
                        goal = start;
                        // Vertical up lowers the angle from vertical by 30, so the camera rises.
                        // Horizontal turns the azimuth by 45.
                        if( keyInfo.y > 0.0f ) goal.y -= 30.0f;
                        if( keyInfo.y < 0.0f ) goal.y += 30.0f;
                        if( keyInfo.x > 0.0f ) goal.z += 45.0f;
                        if( keyInfo.x < 0.0f ) goal.z -= 45.0f;
                        goal.x = Mathf.RoundToInt( goal.x );
                        goal.z = Mathf.RoundToInt( goal.z );
                        break;
                }
            }
            
            switch( mode ){
                case MODE.IDLE:
                    keyInfo.x = Input.GetAxisRaw( "Horizontal" );
                    keyInfo.y = Input.GetAxisRaw( "Vertical" );
                    // The 0.3 threshold acts as a dead zone; a diagonal press moves both angles at
                    // once.
                    if( keyInfo.magnitude > 0.3f ) nextMode = MODE.KEY;
                    break;
                case MODE.KEY:
                    float r = 0.0f;
                    // A rotTime of zero or less jumps straight to the goal and avoids dividing by
                    // zero.
                    if( rotTime <= 0.0f ) r = 1.0f;
                    else {
                        r = timer / rotTime;
                        r = Mathf.Clamp01( r );
                    }
                    if( r < 1.0f ){
                        posPol = Vector3.Lerp( start, goal, r );
                    } else {
                        posPol = goal;
                        nextMode = MODE.IDLE;
                    }
                    SetPos();
                    break;
            }
        }
        void SetPos()
        {
            // Clamping keeps the camera off the poles. Wrapping turns 405 into 45, and the results
            // are written back into posPol.
            posPol.y = Mathf.Clamp( posPol.y, 30.0f, 150.0f );
            posPol.z = Mathf.Repeat( posPol.z, 360.0f );
            Vector3 v = Vector3.zero;
            float rady = Mathf.PI * posPol.y / 180.0f;
            float radz = Mathf.PI * posPol.z / 180.0f;
            v.x = posPol.x * Mathf.Sin( rady ) * Mathf.Cos( radz );
            v.z = posPol.x * Mathf.Sin( rady ) * Mathf.Sin( radz );
            v.y = posPol.x * Mathf.Cos( rady );

            transform.position = target + v;
            transform.LookAt( target );

            // Lowered after LookAt, so the camera keeps its aim but sits half the puzzle size
            // lower.
            transform.position -= Vector3.up * (Data.puzzle.puzzleSize - 1) * 0.5f;
        }

        //===================================
        // 列挙
        //===================================
        enum MODE
        {
            NONE = -1,
            WAIT,
            IDLE,
            KEY,
            NUM,
        };
    }
}
