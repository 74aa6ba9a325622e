/*
 * Builds and animates a hollow cube of blocks. Awake fills the surface cells of a size×size×size
 * grid from the object pool and leaves a random set of shell slots empty. SetBombAndItem then
 * attaches enemy objects to the blocks. Mix runs a coroutine that walks the stage's mix data and,
 * for each entry, either turns one layer by 90 degrees (Rot) or shifts rows of an outer layer with
 * wrap-around (Slide), choosing the move through CalcRotInfo or CalcSlideInfo. Between moves every
 * block sits on an integer position, and layers and rows are found again each time from rounded
 * positions, so those grid coordinates are the state the methods share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Puzzle
{
    public class Cube : MonoBehaviour
    {

        /// <summary>
        /// Indices into blockMaterials. NONE and NUM are not materials, and NUM sizes the array.
        /// </summary>
        enum MATERIAL
        {
            NONE = -1,
            NORMAL,
            SHOW,
            LEADER,
            NASU,    // なす
            KYURI,   // きゅうり
            SELECT,
            NUM,
        }

        /// <summary>
        /// NUM serves as the axis count, so Random.Range(0, (int)AXIS.NUM) picks X, Y or Z, and
        /// adding 1 modulo NUM cycles X-&gt;Y-&gt;Z-&gt;X.
        /// </summary>
        public enum AXIS
        {
            NONE = -1,
            X,
            Y,
            Z,
            NUM,
        }

        public enum MIX_MODE
        {
            NONE = -1,
            ROT,
            SLIDE,
            NUM,
        }

        /// <summary>
        /// One layer turn. The layer is every block whose rounded coordinate along Axis equals
        /// Index, and Dir (+1 or -1) is the sense of the 90 degree turn.
        /// </summary>
        private struct ROT_INFO
        {
            public AXIS Axis;
            public int Index;
            public int Dir;

            public ROT_INFO(AXIS a, int i, int d)
            {
                Axis = a;
                Index = i;
                Dir = d;
            }

            /// <summary>
            /// True when r2 undoes r1: same axis and layer with opposite sense, e.g. (Y, 2, +1)
            /// against (Y, 2, -1).
            /// </summary>
            public static bool isInverse(ROT_INFO r1, ROT_INFO r2)
            {
                bool ret = false;

                if (r1.Axis != r2.Axis) return ret;
                if (r1.Index != r2.Index) return ret;
                // Dir is compared against the negated Dir, so identical moves do not count as
                // inverse here.
                if (r1.Dir != -r2.Dir) return ret;

                ret = true;
                return ret;
            }

            public Vector3 axisVector
            {
                get
                {
                    Vector3 ret;
                    switch (Axis)
                    {
                        case AXIS.X:
                            ret = Vector3.right;
                            break;
                        case AXIS.Y:
                            ret = Vector3.up;
                            break;
                        case AXIS.Z:
                            ret = Vector3.forward;
                            break;
                        default:
                            ret = Vector3.zero;
                            break;
                    }
                    return ret;
                }
            }
        }
        /// <summary>
        /// The last rotation CalcRotInfo returned; the next pick is steered away from its inverse
        /// so two turns in a row do not cancel. Null before the first rotation.
        /// </summary>
        private ROT_INFO? preRotInfo = null;

        /// <summary>
        /// One slide move. Index is the outer layer across Axis, slideT selects a row inside it by
        /// coordinate, slideDir is the line rows move along, blocks[i] is the shift of row i, and
        /// Dir (+1 or -1) decides which end of the row wraps.
        /// </summary>
        private struct SLIDE_INFO
        {
            public AXIS Axis;
            public int Index;
            public int Dir;
            public int[] blocks;
            public Vector3 slideDir;
            public Vector3 slideT;
            public SLIDE_INFO(AXIS a, int i, int d, int[] b, Vector3 s, Vector3 t)
            {
                Axis = a;
                Index = i;
                Dir = d;
                // Kept in place, negative lengths too, since the array index is read as a row
                // coordinate; a row of length zero or less does not move.
                blocks = b;
                slideDir = s;
                slideT = t;
            }
            public SLIDE_INFO(AXIS a, int i, int d, int[] b)
            {
                Axis = a;
                Index = i;
                Dir = d;
                blocks = b;
                slideDir = Vector3.zero;
                slideT = Vector3.zero;
            }
            public Vector3 axisVector
            {
                get
                {
                    Vector3 ret;
                    switch (Axis)
                    {
                        case AXIS.X:
                            ret = Vector3.right;
                            break;
                        case AXIS.Y:
                            ret = Vector3.up;
                            break;
                        case AXIS.Z:
                            ret = Vector3.forward;
                            break;
                        default:
                            ret = Vector3.zero;
                            break;
                    }
                    return ret;
                }
            }

            /// <summary>
            /// The three properties give axisVector, d and t a cyclic x-&gt;y-&gt;z order, so for each
            /// axis d and t are the two axes at right angles to it.
            /// </summary>
            public Vector3 d
            {
                get
                {
                    Vector3 ret;
                    switch (Axis)
                    {
                        case AXIS.X:
                            ret = Vector3.up;
                            break;
                        case AXIS.Y:
                            ret = Vector3.forward;
                            break;
                        case AXIS.Z:
                            ret = Vector3.right;
                            break;
                        default:
                            ret = Vector3.zero;
                            break;
                    }
                    return ret;
                }
            }

            public Vector3 t
            {
                get
                {
                    Vector3 ret;
                    switch (Axis)
                    {
                        case AXIS.X:
                            ret = Vector3.forward;
                            break;
                        case AXIS.Y:
                            ret = Vector3.right;
                            break;
                        case AXIS.Z:
                            ret = Vector3.up;
                            break;
                        default:
                            ret = Vector3.zero;
                            break;
                    }
                    return ret;
                }
            }
        }

        [SerializeField]
        private GameObject blockPrefab;

        [SerializeField]
        private Material normal;

        [SerializeField]
        private Material show;

        [SerializeField]
        private Material leader;

        [SerializeField]
        private Material nasu;

        [SerializeField]
        private Material kyuri;

        [SerializeField]
        private Material select;

        [SerializeField]
        private GameObject enemyLeader;

        [SerializeField]
        private GameObject enemyMP;

        [SerializeField]
        private GameObject enemySMP;

        [SerializeField]
        private GameObject enemyHP;

        [SerializeField]
        private GameObject enemySHP;

        [SerializeField]
        private GameObject enemyNormal;

        /// <summary>
        /// Filled in Awake with the serialized materials at their MATERIAL indices; FadeMaterial
        /// changes the alpha of each entry.
        /// </summary>
        Material[] blockMaterials = new Material[(int)MATERIAL.NUM];

        /// <summary>
        /// Every block CreateCube placed. Layer and row membership is never stored; it is
        /// recomputed by querying these blocks' rounded positions.
        /// </summary>
        List<Block> blocks = new List<Block>();
        /// <summary>
        /// Copies Slide makes to show blocks leaving the cube. The list is cleared at the start of
        /// each slide, and Destroy also calls Destroy on its entries.
        /// </summary>
        List<Block> slideOutTempBlocks = new List<Block>();

        public bool isFading { get; private set; }
        /// <summary>
        /// Set true for the whole run of MixCube.
        /// </summary>
        public bool isMoving { get; private set; }
        /// <summary>
        /// Pivot for layer turns, set by CreateCube to the centre of the grid.
        /// </summary>
        Vector3 posO = Vector3.zero;

        /// <summary>
        /// CreateCube runs before blockMaterials is filled; this works because its ResetBlockColor
        /// uses the normal field directly.
        /// </summary>
        private void Awake()
        {
            CreateCube(Data.puzzle.puzzleSize, Data.puzzle.enemyMissNum);
            blockMaterials[(int)MATERIAL.NORMAL] = normal;
            blockMaterials[(int)MATERIAL.LEADER] = leader;
            blockMaterials[(int)MATERIAL.NASU] = nasu;
            blockMaterials[(int)MATERIAL.KYURI] = kyuri;
            blockMaterials[(int)MATERIAL.SHOW] = show;
            blockMaterials[(int)MATERIAL.SELECT] = select;

            isMoving = false;
            isFading = false;
        }

        private void CreateCube(int size, int miss)
        {
            blocks.Clear();
            // Blocks sit at integer coordinates 0..size-1, so the centre is (size-1)/2 on each
            // axis; for size 4 that is (1.5, 1.5, 1.5).
            posO = Vector3.one * (size - 1) * 0.5f;

            // Surface count of a size-cube; for size 4 this is 64-8 = 56. The removed slots are
            // drawn from all of it, so any shell position may be left empty.
            int shellCount = size * size * size - (size - 2) * (size - 2) * (size - 2);
            List<int> missSlots = new List<int>();
            while (missSlots.Count < miss)
            {
                // On a taken slot the search steps upward and wraps modulo shellCount, so each pick
                // ends on a free slot while miss < shellCount; if miss >= shellCount it never stops.
                int ran = Random.Range(0, shellCount);
                while (missSlots.Contains(ran))
                {
                    ran++; ran %= shellCount;
                }
                missSlots.Add(ran);
            }

            int n = -1;

            // Visits cells in x, then y, then z order and skips inner cells, so only surface cells
            // get a block.
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    for (int z = 0; z < size; z++)
                    {
                        // A cell is inside only when no coordinate is 0 or size-1. For size 4,
                        // (1,2,1) is skipped and (0,2,1) is kept.
                        bool isInside = true;
                        if (x == 0 || x == size - 1)
                        {
                            isInside = false;
                        }
                        if (y == 0 || y == size - 1)
                        {
                            isInside = false;
                        }
                        if (z == 0 || z == size - 1)
                        {
                            isInside = false;
                        }
                        if (isInside)
                        {
                            continue;
                        }

                        // n numbers only shell positions, in x-then-y-then-z order, so a slot in
                        // missSlots marks one shell position to leave empty.
                        n++;
                        if (missSlots.Contains(n))
                        {
                            continue;
                        }

                        GameObject go = null;
                        go = ObjectPool.Instance.GetGameObject(blockPrefab, new Vector3(x, y, z), Quaternion.identity);
                        Block b = go.GetComponent<Block>();
                        blocks.Add(b);
                    }
                }
            }

            // Starts each new block with the normal material.
            ResetBlockColor(false);
        }

        /// <summary>
        /// Starts mixing; isMoving reports when it has finished.
        /// </summary>
        public void Mix()
        {
            StartCoroutine(MixCube());
        }

        /// <summary>
        /// Walks mixData from Data.player.time_mix up to Data.stage.timeOfMix, making one move per
        /// entry. Each move coroutine finishes before the next starts. The body runs before the
        /// bound is checked, so at least one move is made.
        /// </summary>
        IEnumerator MixCube()
        {

            int index = Data.player.time_mix;
            isMoving = true;

            do
            {
                // mode is the chance of a slide. At 1 or more it always slides, at 0 or less it
                // always rotates, and at 0.3 it slides when Random.value is at most 0.3.
                float rate = Data.stage.mixData[index].mode;
                MIX_MODE mode;
                if (rate >= 1f)
                {
                    mode = MIX_MODE.SLIDE;
                }
                else if (rate <= 0f)
                {
                    mode = MIX_MODE.ROT;
                }
                else
                {
                    mode = UnityEngine.Random.value <= Data.stage.mixData[index].mode ? MIX_MODE.SLIDE : MIX_MODE.ROT;
                }
                switch (mode)
                {
                    case MIX_MODE.ROT:
                        yield return StartCoroutine(Rot(CalcRotInfo(Data.stage.mixData[index])));
                        break;
                    case MIX_MODE.SLIDE:
                        yield return StartCoroutine(Slide(CalcSlideInfo(Data.stage.mixData[index])));
                        break;
                }


                index++;
            } while (index < Data.stage.timeOfMix);

            isMoving = false;
        }

        /// <summary>
        /// Turns one layer 90 degrees about posO over Data.puzzle.rotSpeed seconds, then snaps it
        /// back onto the grid.
        /// </summary>
        IEnumerator Rot(ROT_INFO info)
        {
            Vector3 axis = info.axisVector;

            // The query is lazy and re-runs in each foreach below. Turning about an axis through
            // posO keeps each block's coordinate along that axis, so the same blocks match every
            // time.
            IEnumerable<Block> rotBlocks = blocks.Where(x => Mathf.RoundToInt(Vector3.Dot((x).transform.position, axis)) == info.Index);
            // Start positions. Each frame places a block back at its start and turns it by the
            // full angle for that frame, instead of adding up small turns.
            Dictionary<Block, Vector3> originals = rotBlocks.ToDictionary(x => x, x => x.transform.position);

            AudioManager.Instance.PlaySE("enemyMove");

            float timer = 0f;
            float limit = Data.puzzle.rotSpeed;
            while (timer < limit)
            {
                timer += Time.deltaTime;

                float rate = timer / limit;
                rate = Mathf.Clamp01(rate);

                foreach (Block rb in rotBlocks)
                {
                    rb.transform.position = originals[rb];
                    rb.transform.rotation = Quaternion.identity;
                    // The angle grows with rate; for example, rate 0.5 with Dir -1 gives -45
                    // degrees.
                    rb.transform.RotateAround(posO, axis, 90f * info.Dir * rate);
                }

                if (rate >= 1f)
                {
                    break;
                }
                yield return null;
            }
            // Rounds away the float error of the turn so later layer queries see exact
            // coordinates; the rotation is also reset, so blocks keep no orientation.
            foreach (Block rb in rotBlocks)
            {
                Vector3 pos = rb.transform.position;
                pos.x = Mathf.RoundToInt(pos.x);
                pos.y = Mathf.RoundToInt(pos.y);
                pos.z = Mathf.RoundToInt(pos.z);
                rb.transform.position = pos;
                rb.transform.rotation = Quaternion.identity;
            }
        }

        /// <summary>
        /// Shifts rows of one layer with wrap-around in three phases. First, blocks that wrap fly
        /// in from five cube lengths to one cube length beyond their old place. Next, every row
        /// block and copy shifts by its row length. Last, the copies fly off and are destroyed.
        /// </summary>
        IEnumerator Slide(SLIDE_INFO info)
        {
            int size = Data.puzzle.puzzleSize;

            List<Block> slideBlocks = new List<Block>();
            List<Block> slideIn = new List<Block>();
            List<Block> slideOut = new List<Block>();

            slideOutTempBlocks.Clear();

            Vector3 axis = info.axisVector;
            Vector3 dir = info.slideDir;
            Vector3 t = info.slideT;

            System.Func<Vector3, Vector3, int> dot = (x, y) => { return Mathf.RoundToInt(Vector3.Dot(x, y)); };

            // Blocks of the chosen layer. The queries built from it are read at once by AddRange,
            // before any position changes.
            IEnumerable<Block> rotBlocks = blocks.Where(x => dot(x.transform.position, axis) == info.Index);

            for (int i = 0; i < info.blocks.Length; i++)
            {
                // Rows with a length of zero or less neither move nor wrap.
                if (info.blocks[i] <= 0)
                {
                    continue;
                }
                System.Func<int, bool> check;
                // Dir > 0 wraps the first blocks[i] cells along dir (coordinate below the length);
                // otherwise it wraps the last blocks[i] cells (coordinate at or above size minus
                // the length). With size 4 and length 1, Dir > 0 takes coordinate 0 and Dir < 0
                // takes coordinate 3.
                if (info.Dir > 0)
                {
                    check = (x) => { return x < info.blocks[i]; };
                }
                else
                {
                    check = (x) => { return x >= size - info.blocks[i]; };
                }
                var bls = rotBlocks.Where(x => dot(x.transform.position, t) == i);
                var bs = bls.Where(x => check(dot(x.transform.position, dir)));

                slideBlocks.AddRange(bls);
                slideIn.AddRange(bs);
            }

            Dictionary<Block, Vector3> startPos;
            Dictionary<Block, Vector3> endPos;
            if (info.Dir > 0)
            {
                // Wrapped blocks end one cube length further along dir. dir is then reversed, so
                // the shift below carries the row back. With size 4 and length 1, the block at 0
                // goes to 4 and then to 3, while the blocks at 1, 2 and 3 go to 0, 1 and 2.
                startPos = slideIn.ToDictionary(x => x, x => x.transform.position + dir * size * 5f);
                endPos = slideIn.ToDictionary(x => x, x => x.transform.position + dir * size);
                dir *= -1f;
            }
            else
            {
                // The mirror case: wrapped blocks go one cube length back and the row then shifts
                // forward. With size 4 and length 1, the block at 3 goes to -1 and then to 0.
                startPos = slideIn.ToDictionary(x => x, x => x.transform.position - dir * size * 5f);
                endPos = slideIn.ToDictionary(x => x, x => x.transform.position - dir * size);
            }

            // While they travel, wrapped blocks take the material Show gives their enemy type.
            foreach (Block s in slideIn)
            {
                switch (s.enemy.enemyType)
                {
                    case Enemy.TYPE.LEADER:
                        s.SetMaterial(leader);
                        break;
                    case Enemy.TYPE.HP:
                        s.SetMaterial(kyuri);
                        break;
                    case Enemy.TYPE.MP:
                        s.SetMaterial(nasu);
                        break;
                    default:
                        s.SetMaterial(show);
                        break;
                }
                // With a time of 0, each call sets the alpha of every block material to 100/255
                // within one frame. The coroutine starts once per wrapped block, and each run ends
                // on the same value.
                Fade(1f, (100f / 255f), 0.0f);
                // A copy stays at the block's old position, so one block appears to leave at one
                // end while the real block re-enters at the other. The copy is hidden when the
                // block's enemy type is NONE.
                GameObject go = ObjectPool.Instance.GetGameObject(blockPrefab, s.transform.position, s.transform.rotation);
                Block b = go.GetComponent<Block>();
                slideOutTempBlocks.Add(b);
                if (s.enemy.enemyType == Enemy.TYPE.NONE)
                {
                    b.Invisible();
                }
                slideOut.Add(b);
                slideBlocks.Add(b);
            }


            float timer = 0f;
            float limit = Data.puzzle.rotSpeed;
            // Each phase takes half of rotSpeed (times 1.5, divided by 3); for example, rotSpeed
            // 0.6 gives 0.3 seconds per phase.
            limit *= 1.5f;
            limit /= 3f;
            while (timer < limit)
            {
                timer += Time.deltaTime;

                float rate = timer / limit;
                rate = Mathf.Clamp01(rate);

                foreach (Block s in slideIn)
                {
                    s.transform.position = Vector3.Lerp(startPos[s], endPos[s], rate);
                }

                if (rate >= 1f)
                {
                    break;
                }
                yield return null;
            }
            foreach (Block s in slideIn)
            {
                s.transform.position = endPos[s];
                s.transform.rotation = Quaternion.identity;
            }


            Dictionary<Block, Vector3> originals = slideBlocks.ToDictionary(x => x, x => x.transform.position);
            // Each block's shift is its row length along dir, where dir is already reversed when
            // Dir > 0. Moving along dir leaves the coordinate along t unchanged, so the row index
            // read here is still the selection index, for wrapped blocks and copies too.
            Dictionary<Block, Vector3> ds = slideBlocks.ToDictionary(x => x, x => info.blocks[dot(x.transform.position, t)] * dir);

            AudioManager.Instance.PlaySE("enemyMove");

            timer = 0f;
            while (timer < limit)
            {
                timer += Time.deltaTime;

                float rate = timer / limit;
                rate = Mathf.Clamp01(rate);

                foreach (Block sb in slideBlocks)
                {
                    sb.transform.position = Vector3.Lerp(originals[sb], originals[sb] + ds[sb], rate);
                }

                if (rate >= 1f)
                {
                    break;
                }
                yield return null;
            }
            // Rounds away interpolation error so every block is back on an integer cell.
            foreach (Block sb in slideBlocks)
            {
                Vector3 pos = sb.transform.position;
                pos.x = Mathf.RoundToInt(pos.x);
                pos.y = Mathf.RoundToInt(pos.y);
                pos.z = Mathf.RoundToInt(pos.z);
                sb.transform.position = pos;
                sb.transform.rotation = Quaternion.identity;
            }

            // Restores the normal material and full alpha, again within one frame per call.
            foreach (Block s in slideIn)
            {
                s.SetMaterial(normal);
                Fade((100f / 255f), 1, 0.0f);
            }

            // The copies have now shifted past the leaving end of the grid. They fly five cube
            // lengths further along dir and are then destroyed.
            startPos = slideOut.ToDictionary(x => x, x => x.transform.position);
            endPos = slideOut.ToDictionary(x => x, x => x.transform.position + dir * size * 5f);

            timer = 0f;
            while (timer < limit)
            {
                timer += Time.deltaTime;

                float rate = timer / limit;
                rate = Mathf.Clamp01(rate);

                foreach (Block s in slideOut)
                {
                    s.transform.position = Vector3.Lerp(startPos[s], endPos[s], rate);
                }

                if (rate >= 1f)
                {
                    break;
                }
                yield return null;
            }
            // The copies stay listed in slideOutTempBlocks until the next slide clears it.
            foreach (Block s in slideOut)
            {
                s.Destroy();
            }
        }

        /// <summary>
        /// Picks a random layer turn that is not the inverse of the previous one, then searches for
        /// a layer whose leader content matches data.leader.
        /// </summary>
        private ROT_INFO CalcRotInfo(ReadMix.MixData data)
        {
            ROT_INFO ret = new ROT_INFO();


            AXIS axis = AXIS.NONE;
            do
            {
                // Repeats while the draw is the inverse of preRotInfo. Since Dir comes from a coin
                // flip, a later draw can always differ.
                axis = (AXIS)Random.Range(0, (int)AXIS.NUM);
                int index = Random.Range(0, Data.puzzle.puzzleSize);
                var sign = Random.Range(0, 2) == 0 ? 1 : -1;
                ret = new ROT_INFO(axis, index, sign);

            } while (preRotInfo != null && ROT_INFO.isInverse((ROT_INFO)preRotInfo, ret));

            bool wantLeader;

            // data.leader is the chance that the turned layer must hold a LEADER enemy. At 1 or
            // more it must, and at 0 or less it must not.
            if (data.leader >= 1f)
            {
                wantLeader = true;
            }
            else if (data.leader <= 0f)
            {
                wantLeader = false;
            }
            else
            {
                wantLeader = Random.value < data.leader ? true : false;
            }

            // n counts index steps on the current axis; after max-1 steps every layer on that axis
            // has been tried.
            int n = 0;
            int max = Data.puzzle.puzzleSize;

            do
            {
                Vector3 rotAxis = ret.axisVector;

                IEnumerable<Block> rotBlocks = blocks.Where(x => Mathf.RoundToInt(Vector3.Dot((x).transform.position, rotAxis)) == ret.Index);
                // An empty layer is accepted at once.
                if (rotBlocks.Count() <= 0)
                {
                    preRotInfo = ret;
                    return ret;
                }

                bool isLeaderPanel = rotBlocks.Any(x => x.enemy.enemyType == Enemy.TYPE.LEADER);

                if (isLeaderPanel == wantLeader)
                {
                    break;
                }

                // Steps to the next index, wrapping at max. After the last index it moves to the
                // next axis with the index unchanged, skipping any step that gives the inverse of
                // preRotInfo. With size 4 and a start at (Y, 2), it tries Y 2,3,0,1, then Z
                // 1,2,3,0, then X 0,1,2,3, and then returns Y untested.
                do
                {
                    if (n < max - 1)
                    {
                        ret.Index++;
                        ret.Index %= max;
                        n++;
                    }
                    else
                    {
                        ret.Axis = (AXIS)((1 + (int)ret.Axis) % (int)AXIS.NUM);
                        if (ret.Axis == axis)
                        {
                            preRotInfo = ret;
                            return ret;
                        }
                        n = 0;
                    }
                } while (preRotInfo != null && ROT_INFO.isInverse((ROT_INFO)preRotInfo, ret));
            } while (true);

            // Reached through the break when a layer matches the wanted leader state.
            preRotInfo = ret;
            return ret;
        }

        /// <summary>
        /// Picks a random slide on an outer layer, then searches layers, slide directions and axes
        /// for rows whose leader content matches data.leader.
        /// </summary>
        private SLIDE_INFO CalcSlideInfo(ReadMix.MixData data)
        {
            AXIS axis = (AXIS)Random.Range(0, (int)AXIS.NUM);
            // Only the two outer layers are chosen: 0 or size-1.
            int ind = Random.Range(0, 2) == 0 ? 0 : Data.puzzle.puzzleSize - 1;
            int dir = Random.Range(0, 2) == 0 ? 1 : -1;
            // One length per row: from each of the first puzzleSize lists in data.lines a random
            // entry is taken, so len[i] is the shift of row i.
            int[] len = data.lines.Take(Data.puzzle.puzzleSize).Select(x => x[Random.Range(0, x.Count)]).ToArray();
            bool wantLeader;
            if (data.leader >= 1f)
            {
                wantLeader = true;
            }
            else if (data.leader <= 0f)
            {
                wantLeader = false;
            }
            else
            {
                wantLeader = Random.value < data.leader ? true : false;
            }

            SLIDE_INFO ret = new SLIDE_INFO(axis, ind, dir, len);
            int layerStep = 0;
            int swapStep = 0;
            // dirN 0 slides along d with rows selected by t, and dirN 1 swaps the two.
            int dirN = Random.Range(0, 2);
            ret.slideDir = dirN == 0 ? ret.d : ret.t;
            ret.slideT = dirN == 0 ? ret.t : ret.d;

            do
            {
                Vector3 rotAxis = ret.axisVector;
                Vector3 t = ret.slideT;
                System.Func<Vector3, Vector3, int> dot = (x, y) => { return Mathf.RoundToInt(Vector3.Dot(x, y)); };

                List<Block> slideBlocks = new List<Block>();
                IEnumerable<Block> rotBlocks = blocks.Where(x => dot(x.transform.position, rotAxis) == ret.Index);
                // Uses the same row selection as Slide, so the leader check sees every block that
                // would move, not only the ones that wrap.
                for (int i = 0; i < ret.blocks.Length; i++)
                {
                    if (ret.blocks[i] <= 0)
                    {
                        continue;
                    }
                    var bls = rotBlocks.Where(x => dot(x.transform.position, t) == i);
                    slideBlocks.AddRange(bls);
                }

                // A layer with no moving rows is accepted at once.
                if (slideBlocks.Count <= 0)
                {
                    return ret;
                }

                bool isLeaderPanel = slideBlocks.Any(x => x.enemy.enemyType == Enemy.TYPE.LEADER);

                if (isLeaderPanel == wantLeader)
                {
                    break;
                }

                // On each axis the order is: the other outer layer, then the other slide direction
                // on it, then the first layer again, then the next axis. Starting from (X, 0, dirN
                // 0), it tries X 0/0, X size-1/0, X size-1/1, X 0/1, then Y 0/0.
                if (layerStep < 1)
                {
                    layerStep++;
                    ret.Index = ret.Index == 0 ? Data.puzzle.puzzleSize - 1 : 0;
                }
                else
                {
                    layerStep = 0;
                    if (swapStep < 1)
                    {
                        swapStep++;
                    }
                    else
                    {
                        swapStep = 0;
                        ret.Axis = (AXIS)((1 + (int)ret.Axis) % (int)AXIS.NUM);
                        // Once every axis has been tried, returns the starting axis untested, with
                        // slide vectors recomputed for it.
                        if (ret.Axis == axis)
                        {
                            ret.slideDir = dirN == 0 ? ret.d : ret.t;
                            ret.slideT = dirN == 0 ? ret.t : ret.d;
                            return ret;
                        }
                    }

                    dirN++;
                    dirN %= 2;
                    ret.slideDir = dirN == 0 ? ret.d : ret.t;
                    ret.slideT = dirN == 0 ? ret.t : ret.d;
                }
            } while (true);

            return ret;
        }

        /// <summary>
        /// Attaches enemy objects to distinct random blocks: leaders for bomb first, then hp, shp,
        /// mp and smp, then normal enemies on the remaining blocks. Each count is clamped to the
        /// block count.
        /// </summary>
        public void SetBombAndItem(int bomb, int hp, int shp, int mp, int smp)
        {
            bomb = Mathf.Clamp(bomb, 0, blocks.Count);
            mp = Mathf.Clamp(mp, 0, blocks.Count);
            smp = Mathf.Clamp(smp, 0, blocks.Count);
            hp = Mathf.Clamp(hp, 0, blocks.Count);
            shp = Mathf.Clamp(shp, 0, blocks.Count);

            List<int> usedBlockNumbers = new List<int>();
            for (int i = 0; i < 6; i++)
            {
                int num = 0;
                GameObject go = null;
                switch (i)
                {
                    case 0:
                        num = bomb;
                        go = enemyLeader;
                        break;
                    case 1:
                        num = hp;
                        go = enemyHP;
                        break;
                    case 2:
                        num = shp;
                        go = enemySHP;
                        break;
                    case 3:
                        num = mp;
                        go = enemyMP;
                        break;
                    case 4:
                        num = smp;
                        go = enemySMP;
                        break;
                    case 5:
                        num = blocks.Count;
                        go = enemyNormal;
                        break;

                }
                for (int j = 0; j < num; j++)
                {
                    // Probes linearly from a random block to the next unused one. When more than
                    // blocks.Count steps find none, every block is taken and the method returns.
                    // Because the normal pass asks for blocks.Count, it ends this way whenever
                    // earlier passes used blocks: 56 blocks with 5 special enemies gives 51 normal
                    // ones, and the 52nd pick returns.
                    int ran = Random.Range(0, blocks.Count);
                    int n = 0;
                    while (usedBlockNumbers.Contains(ran))
                    {
                        ran++; ran %= blocks.Count;
                        n++;
                        if (n > blocks.Count)
                        {
                            return;
                        }
                    }

                    GameObject o = ObjectPool.Instance.GetGameObject(go, blocks[ran].transform.position, Quaternion.identity);
                    // Parenting makes the enemy follow every move of its block. Block.enemy is
                    // what Show, Slide and CountEnemy read.
                    o.transform.parent = blocks[ran].transform;
                    blocks[ran].enemy = o.GetComponent<Enemy>();
                    blocks[ran].enemy.Init();
                    usedBlockNumbers.Add(ran);
                }
            }
        }

        /// <summary>
        /// Reveals blocks that carry an enemy by setting the enemy's Show flag. When asked, it also
        /// colors leader, HP and MP blocks with their own materials and the rest with show; blocks
        /// without an enemy are left as they are.
        /// </summary>
        public void Show(bool isShowBombsAndItems)
        {
            foreach (Block b in blocks)
            {
                if (b.enemy == null) { continue; }
                b.enemy.SetBool("Show", true);
                if (isShowBombsAndItems == false)
                {
                    b.SetMaterial(show);
                }
                else
                {
                    switch (b.enemy.enemyType)
                    {
                        case Enemy.TYPE.LEADER:
                            b.SetMaterial(leader);
                            break;
                        case Enemy.TYPE.HP:
                            b.SetMaterial(kyuri);
                            break;
                        case Enemy.TYPE.MP:
                            b.SetMaterial(nasu);
                            break;
                        default:
                            b.SetMaterial(show);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Puts each block back to the normal material. With isShowEnd it also clears the Show flag
        /// on the first Animator found under each block.
        /// </summary>
        public void ResetBlockColor(bool isShowEnd)
        {
            foreach (Block b in blocks)
            {
                if (b == null) { continue; }
                if (isShowEnd)
                {
                    var anim = b.GetComponentInChildren<Animator>();
                    if (anim != null) { anim.SetBool("Show", false); }
                }
                b.SetMaterial(normal);
            }
        }

        public void SetSelectMaterial(Block block)
        {
            block.SetMaterial(select);
        }

        public void Fade(float startA, float endA, float t)
        {
            StartCoroutine(FadeMaterial(startA, endA, t));
        }

        /// <summary>
        /// Lerps the alpha of every material in blockMaterials from startA to endA over t seconds,
        /// then sets endA exactly. The body runs before the check, so even with t &lt;= 0 it
        /// applies endA and waits one frame before isFading turns false.
        /// </summary>
        private IEnumerator FadeMaterial(float startA, float endA, float t)
        {
            isFading = true;
            float timer = 0f;
            float rate = 1f;
            do
            {
                timer += Time.deltaTime;
                if (t <= 0)
                {
                    rate = 1f;
                }
                else
                {
                    rate = timer / t;
                    rate = Mathf.Clamp01(rate);
                }

                float a = Mathf.Lerp(startA, endA, rate);

                for (int i = 0; i < blockMaterials.Length; i++)
                {
                    Color c = blockMaterials[i].color;
                    c.a = a;
                    blockMaterials[i].color = c;
                }
                yield return null;
            } while (rate < 1f);

            for (int i = 0; i < blockMaterials.Length; i++)
            {
                Color c = blockMaterials[i].color;
                c.a = endA;
                blockMaterials[i].color = c;
            }

            isFading = false;
        }

        /// <summary>
        /// Blocks without an enemy are skipped.
        /// </summary>
        public int CountEnemy(Enemy.TYPE type)
        {
            return blocks.Count(x => x.enemy != null && x.enemy.enemyType == type);
        }

        /// <summary>
        /// Returns the enemy name from the first block whose enemy has this type; First throws
        /// InvalidOperationException when no block matches.
        /// </summary>
        public string GetEnemyName(Enemy.TYPE type)
        {
            return blocks.First(x => x.enemy.enemyType == type).enemy.enemyName;
        }

        /// <summary>
        /// Calls Destroy on each block and on the slide copies still listed, then resets materials.
        /// </summary>
        public void Destroy()
        {
            foreach (var b in blocks)
            {
                b.Destroy();
            }
            foreach (var b in slideOutTempBlocks)
            {
                b.Destroy();
            }
            ResetBlockColor(false);
        }
    }
}
