/*
 * Scene references gathered in one component. Game.GameConfig finds it by tag, and the managers
 * use its roots to parent windows, widgets and boxes.
 */
using UnityEngine;

public class GameConfig : MonoBehaviour
{
	public Transform UIWindowRoot;
	
	public Camera m_SceneCamera;
	public Camera m_UICamera;
	public GameObject m_LevelBG;
	public Transform m_AnimationRoot;
	public Transform m_BarrierRoot;
	
	public BallGame.BallGameWallManager m_WallManager;
	
	public Transform m_WidgetRoot;
	public GameObject m_WidgetBG;
	
	public Transform m_BoxRoot;
	
	public GameObject m_NGUIRoot;
	
	public Transform m_AnimRecycleRoot;
	
	public Transform m_TemplateRoot;
}
