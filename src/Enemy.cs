/*
 * Base class for the clickable puzzle characters. Subclasses supply the name, type, drop message
 * and the Hit response. The protected Destroy plays the Get animation, emits a pooled explosion,
 * hides the models and plays the hit sounds. It also records the capture for the current stage
 * when the stage number indexes Data.player.stages, sets isHit and removes one Mark-tagged
 * sibling.
 */
using Puzzle;
using UnityEngine;

public abstract class Enemy : MonoBehaviour
{
  //パズル側での敵の種類
  public enum TYPE {
    NONE = -1,

    LEADER,
    HP,
    MP,
    NORMAL,

    NUM,
  };

  //アタッチしているもの
  [SerializeField]
  private GameObject[] models;

  [SerializeField]
  GameObject explosionPrefab;

  [SerializeField]
  private string[] hitSEKeys;

  Explosion explosion;

  //Animator
  Animator an;
  /// <summary>
  /// Looked up on first use from the first child and then cached, so the object needs at least one
  /// child before any animation call.
  /// </summary>
  protected Animator anim {
    get {
      if (an == null) {
        an = transform.GetChild(0).GetComponent<Animator>();
      }
      return an;
    }
  }

  public void SetActiveOfModels(bool value) {
    foreach (GameObject g in models) {
      g.SetActive(value);
    }
  }
  //抽象的なメソッド
  public abstract string enemyName { get; }
  public abstract TYPE enemyType { get; }

  protected bool isHit {
    get; private set;
  }


  //初期処理
  public void Init() {
    // Clears the hit flag; Destroy is the only place that sets it.
    isHit = false;
  }

  //オブジェクトのクリック
  public abstract bool Hit();
  public abstract string dropMessage { get; }

  //敵キャラが攻撃された時
  protected void Destroy() {
    anim.SetTrigger("Get");
    if (explosionPrefab != null) {
      // Uses the object pool instead of creating a new instance; Init is called before Emit on
      // each reuse.
      GameObject g = ObjectPool.Instance.GetGameObject(explosionPrefab, transform.position, Quaternion.identity);
      explosion = g.GetComponent<Explosion>();
      explosion.Init();
      explosion.Emit();
    }
    SetActiveOfModels(false);

    foreach (string key in hitSEKeys) {
      AudioManager.Instance.PlaySE(key);
    }

    //オリジナルモードの場合は解析
    if (Data.player.stageNum < Data.player.stages.Count && Data.player.stageNum >= 0) {
      Data.player.stages[Data.player.stageNum].answer.Add(enemyType);
      //回収した敵を解析
      if (Data.player.stages[Data.player.stageNum].breakBlocks.ContainsKey(enemyType)) {
        ++Data.player.stages[Data.player.stageNum].breakBlocks[enemyType];
      }
      else {
        Data.player.stages[Data.player.stageNum].breakBlocks.Add(enemyType, 1);
      }
      //敵キャラNormalはミス数に加算
      if (enemyType == TYPE.NORMAL) {
        ++Data.player.stages[Data.player.stageNum].miss;
      }
    }

    //フラグを立てる
    isHit = true;

    //マークを外す
    //まだ上のを削除する前に消さないと怖い。
    Transform parent = this.transform.parent;
    // Destroy with an argument here resolves to UnityEngine.Object.Destroy, not this method. Only
    // the first Mark-tagged sibling under the same parent is removed.
    for (int i = 0; i < parent.childCount; ++i) {
      Transform child = parent.GetChild(i);
      if (child.tag == "Mark") {
        Destroy(child.gameObject);
        break;
      }
    }
  }

  public void SetTrigger(string key) {
    anim.SetTrigger(key);
  }
  public void SetBool(string key, bool value) {
    anim.SetBool(key, value);
  }
}
