/*
 * Counts an integer label toward a target: UpdateAdd and UpdateSub set the target from the shown
 * value, or shift it mid-animation, and each Show call lerps oldVal by Time.deltaTime times Speed
 * until t reaches 1, then draws it.
 */
using UnityEngine;

[System.Serializable]
public class IncrementalLabel{
	private float Speed = 1f;
	private float t;
	private bool animate;
	
	//content
	public GUIItemData data;
	public int oldVal;
	private  int val;
	private int oVal;
	private int nVal;
		
	public void Show(){
		if(animate){
			t += Time.deltaTime * Speed;
			oldVal = (int)Mathf.Lerp(oVal,nVal,t);
		if(t>=1){
				animate = false;
				t = 0;
				oldVal = nVal;
			}
		}
		data.content.text = oldVal.ToString();
		data.Show();
	}
	
	public void UpdateAdd(int addValue){
		if(animate){
			nVal += addValue;
		}else{
			oVal = oldVal;
			nVal = oVal + addValue;
			t = 0;
			animate = true;
		}
	}
	
	public void UpdateSub(int subValue){
		if(animate){
			nVal -= subValue;
		}else{
			oVal = oldVal;
			nVal = oVal - subValue;
			t = 0;
			animate = true;
		}
	}
}
