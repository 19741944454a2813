/*
 * Instantiates prefabs and loads text, textures and sounds from Unity Resources. The window and
 * widget loaders clone a prefab through LoadPrefab, then place it under a root taken from
 * Game.GameConfig.
 */
using UnityEngine;
using Framework.Data;

namespace Framework.Resource {
	public class ResourceManager {
		
		public ResourceManager() { }

		public GameObject LoadWindow(string winNames) {
			GameObject obj = LoadPrefab("UIWindows/" + winNames);
			// Assigning parent keeps the world placement, so local position and scale are reset
			// afterwards to put the object at the root's origin at unit scale.
			obj.transform.parent = Game.GameConfig.UIWindowRoot;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			return obj;
		}
		
		public GameObject LoadWidget(string widgetName)
		{
			GameObject obj = LoadPrefab ("UIWidgets/" + widgetName);
			obj.transform.parent = Game.GameConfig.m_WidgetRoot;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			return obj;
		}
        
		public GameObject LoadEffect(string effectName)
		{
			//优先使用反向资源管理
			Transform templateRoot = Game.GameConfig.m_TemplateRoot;
			// FindChild searches direct children only. A match is cloned and activated; otherwise
			// the prefab under BallGame/Effect is loaded. Neither result is parented.
			Transform effectObj = templateRoot.FindChild(effectName);
			if(null != effectObj){
				GameObject obj = GameObject.Instantiate(effectObj.gameObject) as GameObject;
				obj.SetActive(true);
				return obj;
			}
			
			return LoadPrefab ("BallGame/Effect/" + effectName);
		}
		
	    public GameObject LoadPrefab(string PathName)
		{
			GameObject obj = GameObject.Instantiate(Resources.Load(PathName)) as GameObject;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			return obj;
		}
		
		public string LoadTextSync(string name)
		{
			// A null or empty name returns an empty string without touching Resources.
			if (string.IsNullOrEmpty(name))
			{
				return string.Empty;
			}
			
			TextAsset text = Resources.Load(name) as TextAsset;
			return text.text;
	    }
				
	    public Texture LoadTexture(string filePath)
		{
			return Resources.Load(filePath) as Texture;
	    }
		
		public GameObject LoadSound(string soundName) {
			UnityEngine.Object soundObj = Resources.Load("Sounds/"+soundName);
			// A missing sound returns null. Otherwise the clone is renamed to soundName in place
			// of Unity's default name ending in "(Clone)".
			if(null == soundObj) {
				return null;
			}
			GameObject retObj = GameObject.Instantiate(soundObj) as GameObject;
			retObj.name = soundName;
			return retObj;
		}
	}
}
