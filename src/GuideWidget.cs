/*
 * Shows one tutorial step from the guide info table, either as a positioned text bubble with a
 * face or as a centred image that appears after half a second. Tapping either view reports the
 * step done to the guide manager.
 */
using UnityEngine;
using System.Collections;
using Framework.Data;
using BallGame;

public class GuideWidget : BaseWidget {
	public GameObject m_ShowType1;
	public GameObject m_ShowType2;
	
	public UILabel m_Text;
	public UILabel m_Hint;
	public UISprite m_Face;
	public UITexture m_Texture;
	
	

	void Start () {
		UIEventListener.Get(m_ShowType2).onClick = OnFinishGuide;
		UIEventListener.Get(m_ShowType1).onClick = OnShowType1_Clicked;
	}
	
	public void Init(int guideInforTabID)
	{
		Tab_GuideInfo tabGuideInfor = DataTable.GetGuideInfoByID(guideInforTabID);
		
		
		// A missing table row ends the step at once through OnGuideBallSaved.
		if(tabGuideInfor == null)
		{
			BallGameManager.Instance.mBallGameGuideManager.OnGuideBallSaved();
			return;
		}
		
		m_ShowType1.SetActive(false);
		m_ShowType2.SetActive(false);
		
		// Taps and the hint are enabled only when the current step has no guide balls left, that
		// is a count of 0 or less.
		bool bEnableTouch = false;
		if(BallGameManager.Instance.mBallGameGuideManager.GetCurrentStepGuideBallCount()<=0)
		{
			bEnableTouch = true;
		}
		
		m_ShowType1.collider.enabled = bEnableTouch;
		m_ShowType2.collider.enabled = bEnableTouch;
		m_Hint.gameObject.SetActive(bEnableTouch);
		
		if(tabGuideInfor.Type == 1)
		{
			m_ShowType1.SetActive(true);
			m_Text.text = Game.Globalization.GetWord(tabGuideInfor.Language);
			m_Face.spriteName = tabGuideInfor.Resource;
			// Type 1 places the bubble at the table's PosX and PosY, keeping the current z.
			transform.localPosition = new Vector3(tabGuideInfor.PosX,tabGuideInfor.PosY,transform.localPosition.z);
		}else
		{
			m_Texture.mainTexture = Game.Resource.LoadTexture("UITextures/"+tabGuideInfor.Resource);
			m_Texture.MakePixelPerfect();
			this.gameObject.AddComponent<CenterInCamera>();
			StartCoroutine(WaitToShow());
		}
	}
	
	IEnumerator WaitToShow()
	{
		yield return new WaitForSeconds(0.5f);
		m_ShowType2.SetActive(true);
	}
	
	private void OnFinishGuide(GameObject go)
	{
		BallGameManager.Instance.mBallGameGuideManager.OnGuideBallSaved();
	}
	
	private void OnShowType1_Clicked(GameObject go)
	{
		BallGameManager.Instance.mBallGameGuideManager.OnGuideBallSaved();
	}
}
