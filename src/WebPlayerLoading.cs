/*
 * Each frame, loads scene 1 once it has fully streamed in; until then, shows its download progress
 * as a percentage on the attached UILabel.
 */
using UnityEngine;

public class WebPlayerLoading : MonoBehaviour {
  private UILabel _label;
  public float percentageLoaded;

  void Start () {
    this._label = this.GetComponent<UILabel>();
	}
	
	void Update () {
	  if (Application.CanStreamedLevelBeLoaded(1)) {
	    Application.LoadLevel(1);
	  }
	  else {
      // Unity reports progress as a 0 to 1 fraction, so multiplying by 100 turns 0.42 into 42.
      this.percentageLoaded = Application.GetStreamProgressForLevel(1) * 100;
      this._label.text = percentageLoaded + "%";
	  }
  }
}
