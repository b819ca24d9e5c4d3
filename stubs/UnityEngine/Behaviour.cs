// Stand-in for the Unity engine (UnityEngine.Behaviour): a component that can be switched on and off;
// switching sends OnEnable/OnDisable while its GameObject is active in the scene.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
					return;
				enabledValue = value;
				var mb = this as MonoBehaviour;
				if (mb != null && gameObjectValue != null && gameObjectValue.inScene && gameObjectValue.activeInHierarchy)
				{
					if (value)
						Engine.Wake(mb);
					else
						Engine.Sleep(mb);
				}
			}
		}
	}
}
