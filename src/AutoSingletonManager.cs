using UnityEngine;

public abstract class AutoSingletonManager : MonoBehaviour
{

}


public abstract class AutoSingletonManager<T> : AutoSingletonManager where T : AutoSingletonManager
{
	private static T _instance;

	/// <summary>
	/// The Object constraint makes this Unity's equality, so a destroyed Unity object is treated as
	/// null.
	/// </summary>
	private static bool Compare<t>(t x, t y) where t : Object
	{
		return x == y;
	}

	public static T Instance
	{
		get
		{
			if (Compare(_instance, null)) {
				InitInstance(true);
			}
			return _instance;
		}
	}

	/// <summary>
	/// Every instance's Awake re-finds the instance and runs InitManager again, so it can run more
	/// than once.
	/// </summary>
	public void Awake()
{
		InitInstance(true);
	}

	public static void InitInstance(bool shouldInitManager)
	{
		var type = typeof(T);
		_instance = FindObjectOfType<T>();
		if(Compare(_instance, null))
		{
			// Creates a new object named after the type when the scene has none.
			_instance = new GameObject(type.Name).AddComponent<T>();
		}
		if(shouldInitManager)
		{
			(_instance as AutoSingletonManager<T>).InitManager();
		}
	}

	public virtual void InitManager() { }
}
