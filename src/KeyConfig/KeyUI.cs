using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace KeyConfig
{
    /// <summary>
    /// Builds one rebinding row per action, skipping NONE and the NUM count entry.
    /// </summary>
    public class KeyUI : MonoBehaviour
    {
        [SerializeField]
        private RectTransform nodeParent;
        [SerializeField]
        private GameObject nodePrefab;

        private List<Node> nodes = new List<Node>();

        private void Start()
        {
            nodes.Clear();
            
            foreach (var key in System.Enum.GetValues(typeof(KeyData.KEY)))
            {
                var k = (KeyData.KEY)key;
                // NONE is no action (nothing binds it, saves it or names it), so it gets no row.
                if(k != KeyData.KEY.NONE && k != KeyData.KEY.NUM)
                {
                    var node = Instantiate(nodePrefab).GetComponent<Node>();
                    // Each row gets the overload that ignores itself, so one row can finish its
                    // own edit while blocking others.
                    node.SetNode(k, isChanging);
                    node.transform.SetParent(nodeParent, false);
                    nodes.Add(node);
                }
            }
        }

        /// <summary>
        /// True while any row is editing; the screen uses this to block leaving.
        /// </summary>
        public bool isChanging()
        {
            return nodes.Any(x => x.isChanging);
        }

        private bool isChanging(Node node)
        {
            return nodes.Any(x => x != node && x.isChanging);
        }
    }
}
