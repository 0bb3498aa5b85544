using UnityEngine;

/// <summary>
/// Plain data holder. grade starts at 1, and the other fields start at zero or null.
/// </summary>
public class FellowObj {	

	public string prefab; //용병 노드 데이터 
	public int level; //용병 레벨 

	public int upgradeValue; //강화 벤연되는 수치 값 
	public int combat; //강화 때문에 증가된 배틀력 
	public int grade = 1; //프레스티지 ㅇ

	public FellowObj(){ 
		
	} 

}
