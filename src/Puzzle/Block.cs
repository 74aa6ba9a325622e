/*
 * A pooled puzzle block. Renderer and collider are looked up lazily and cached. Hit and Invisible
 * both hide the block and turn off its collider, and Hit also forwards the hit to an attached
 * enemy and returns that enemy's result. isMarking looks for a direct child tagged "Mark". Destroy
 * returns the enemy and the block to ObjectPool, re-enabling rendering and collision first so a
 * reused block starts visible and solid.
 */
using UnityEngine;

namespace Puzzle
{
    public class Block : MonoBehaviour
    {
        [HideInInspector]
        public Enemy enemy;

        private Renderer r;
        private Collider cCol;
        private Renderer rend
        {
            get
            {
                r = r ?? GetComponent<Renderer>();
                return r;
            }
        }
        private Collider col
        {
            get
            {
                cCol = cCol ?? GetComponent<Collider>();
                return cCol;
            }
        }

        /// <summary>
        /// マテリアルをセットする
        /// </summary>
        public void SetMaterial(Material material)
        {
            rend.material = material;
        }
        /// <summary>
        /// ブロックに当たったときに呼び出す
        /// </summary>
        public bool Hit()
        {
            //敵がいる場合
            bool result = false;
            if(enemy != null)
            {
                // With no enemy the result stays false.
                result = enemy.Hit();
            }

            // The block is hidden and loses its collision whether or not an enemy was hit.
            rend.enabled = false;
            col.enabled = false;

            return result;
        }

        /// <summary>
        /// 透明にする
        /// </summary>
        public void Invisible()
        {
            rend.enabled = false;
            col.enabled = false;
        }

        /// <summary>
        /// マークが付いているかどうか
        /// </summary>
        public bool isMarking
        {
            get
            {
                var found = false;
                for(int i=0;i<transform.childCount;i++)
                {
                    if (transform.GetChild(i).tag == "Mark")
                    {
                        found = true;
                        break;
                    }
                }

                return found;
            }
        }


        public void Destroy()
        {
            if(enemy != null)
            {
                // The enemy's models are switched back on before the enemy goes to the pool.
                enemy.SetActiveOfModels(true);
                ObjectPool.Instance.Release(enemy.gameObject);
            }
            // This reset leaves the pooled block with no enemy and visible.
            enemy = null;
            rend.enabled = true;
            col.enabled = true;
            
            // Children are unparented before the release, so they stay in the scene instead of
            // going to the pool with the block.
            transform.DetachChildren();
            ObjectPool.Instance.Release(gameObject);
        }
    }
}
