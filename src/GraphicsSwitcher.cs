/*
 * Provides a single instance of this component that survives scene loads: the first read of
 * singleton creates a GameObject, marks it DontDestroyOnLoad, adds the component and runs Setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicsSwitcher : MonoBehaviour
{
    static GraphicsSwitcher _singleton;

	public static GraphicsSwitcher singleton
    {
		get{
			// Unity's overloaded bool test also treats a destroyed instance as missing, so a new
			// one would be built here.
			if (!_singleton) {
				GameObject go = new GameObject ("GraphicsSwitcher");
				DontDestroyOnLoad (go);
				_singleton = go.AddComponent<GraphicsSwitcher> ();

                _singleton.Setup();
			}
			return _singleton;
		}
	}

    public void Boo()
    {

    }

    void Setup()
    {

                
    }
}
