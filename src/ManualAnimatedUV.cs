using UnityEngine;
using System.Collections;

//스프라이트를 이용하여 애니메이션을 만드는 스크립트 입니다.

public class ManualAnimatedUV : MonoBehaviour 
{
	//열과 행의 수
	public int colCount = 4;
	public int rowCount = 4;

	public bool renderOffParent;

	//애니메이션 재생 완료시 destroy옵션
	public bool destroyToEnd;
	public bool destroyRoot;

	public float wholeTime = 1.0f;

	public bool renderOffToEnd = true;
	private Vector2 offset;
	private Vector2 uvSize;

	//Loop 옵션
	public bool playOnAwake;
	public bool playOnEnable;
	public bool loop;
	public int loopCount = int.MaxValue;
	public bool pingpong;

	public float waitTime=0.0f;

	private float timePerTexture = 10.0f;
	private bool usePoolObject=false;

	public bool billboarding = true;

	void Awake()
	{	
		// Each cell takes up 1 over the count of the texture; with 4 by 4 that is 0.25 by 0.25.
		uvSize = new Vector2(1 / (float)colCount, 1 / (float)rowCount);

		if(playOnAwake)
		{
			GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0.0f, 0.0f)); 
			// A zero scale shows nothing until the first SetUV sets the cell size.
			GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(0.0f, 0.0f));
			StartCoroutine(StartUVAnimation(wholeTime));
		}
	}

	void OnEnable()
	{	
		if(playOnEnable)
		{
			StartCoroutine(StartUVAnimation(wholeTime));
		}
	}

	/// <summary>
	/// Billboarding 기능입니다.
	/// </summary>
	void BillBoarding() {
		if(Camera.main != null) {
			transform.LookAt(Camera.main.transform);
			transform.Rotate(Vector3.right, 90 ,Space.World);
		}
	}

	public void StartAnimation(float animationTime)
	{
		StartCoroutine(StartUVAnimation(animationTime));
	}
	
	/// <summary>
	/// 実際に動くスプライト・アニメーション
	/// </summary>
	/// <returns>The sprite animation.</returns>
	private IEnumerator StartUVAnimation(float wholeTime)
	{
		GetComponent<Renderer>().enabled = true;

		if(waitTime > 0.0f) {yield return new WaitForSeconds(waitTime);}

		uvSize = new Vector2(1 / (float)colCount, 1 / (float)rowCount);	
		int textureCount = colCount * rowCount;
		// Each cell is held for an equal share; 1 second over 16 cells gives 0.0625 seconds,
		// doubled in total with pingpong.
		timePerTexture = wholeTime / textureCount;	//몇번째 이미지에서 얼마나 멈춰 있는지	

		int currentLoopCount = 0;

		do
		{	
			for (int index = 0; index < textureCount; index++)
			{	
				yield return StartCoroutine(SetUV(index));
			}
			if (pingpong) 
			{
				for (int index = textureCount - 1; index >= 0; index--)
				{
					yield return StartCoroutine(SetUV(index));
				}
			}
			if(!loop)	break;
		}while(++currentLoopCount < loopCount);

		if(destroyToEnd)
		{
			// Pooled objects are never destroyed here but still fall through to the deactivate
			// step.
			if(!usePoolObject)
			{
				if(destroyRoot)
				{
					Destroy(transform.root.gameObject);
				}
				else
				{
					Destroy(gameObject);
				}
			}
		}

		if(renderOffToEnd)
		{
			if(renderOffParent)
				transform.parent.gameObject.SetActive(false);
			else
				gameObject.SetActive(false);
		}

	}
	private IEnumerator SetUV(int index)
	{	
		//Billboarding 기능
		if(billboarding == true)
		{
			BillBoarding();
		}

		int uIndex = index % colCount;
		int vIndex = index / colCount;
		
		//squire UV법칙
		offset = new Vector2(uIndex * uvSize.x ,1 - uvSize.y - vIndex * uvSize.y);//1 - uvSize.y - ->하드웨어 f5와 플레이 ui차이

		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
		GetComponent<Renderer>().material.SetTextureScale("_MainTex", uvSize);
		
		yield return new WaitForSeconds(timePerTexture);
	}

	/// <summary>
	/// 퍼센테이지를 입력하여 현재 어느부분을 띄울지 낱장 그림 인덱스를 입력합니다.
	/// </summary>
	/// <param name="percentIndex">Percent index.</param>
	public void SetUVIndexPercent(float percentIndex)
	{	
		// A percent of 1.0 gives an index equal to the cell count, so it is held at the last
		// cell.
		int index = Mathf.Min((int) (percentIndex * colCount * rowCount), colCount * rowCount - 1);
		
		int uIndex = index % colCount;
		int vIndex = index / colCount;
		
		//squire UV법칙
		offset = new Vector2(uIndex * uvSize.x ,1 - uvSize.y - vIndex * uvSize.y);//1 - uvSize.y - ->하드웨어 f5와 플레이 ui차이
		
		// This uses uvSize from Awake or the last run, so colCount or rowCount changes after that
		// are not applied.
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
		GetComponent<Renderer>().material.SetTextureScale("_MainTex", uvSize);
	}

	internal void SetPoolObject()
	{	//풀링일때는 모두가 kill 요청을 주는것이 아니라 한명이 Despawn 요청을 날리세요
		usePoolObject=true;
	}
}
