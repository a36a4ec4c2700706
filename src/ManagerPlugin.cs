/*
 * Bridges Unity to an Android Java helper library whose class names all start with prefix. In
 * Awake, the first instance becomes the singleton and initialises each helper that the inspector
 * flags enable. The static calls then reach the helpers through that instance, so that instance
 * must already exist. The flashlight part keeps an Android camera open between calls, and the Java
 * side reports back through the public string callbacks.
 */
using System;
using UnityEngine;

public class ManagerPlugin : MonoBehaviour
{

	#region vars

	private static ManagerPlugin _instance = null;

	public bool enableCommon;
	public bool enableCamera;
	public bool enableProximitySensor;

	public Action<bool> callBackProximitySensor;

	/// <summary>
	/// Combined with a class suffix to name each Java helper, so it must match the package of the
	/// Android plugin.
	/// </summary>
	public string prefix = "prilaria.ge.unityhelperplagin";

	private AndroidJavaObject _camera = null;
	private AndroidJavaObject _cameraParameters = null;

	#endregion

	#region Singleton

	public static ManagerPlugin Instance
	{
		get { return _instance; }
	}

	#endregion

	#region BASE_FUNCS

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			InitContent();
		}
	}

	public void InitContent()
	{
		if(enableCommon)
		{
			AndroidJavaClass plugin = new AndroidJavaClass(_instance.prefix + ".CommonHelper");
			// Each helper receives this GameObject's name, so renaming the object changes what the
			// Java side is told.
			plugin.CallStatic("InitHelper", gameObject.name);
		}

		if(enableCamera)
		{
			AndroidJavaClass plugin = new AndroidJavaClass(_instance.prefix + ".CameraHelper");
			plugin.CallStatic("InitHelper", gameObject.name);
		}

		if(enableProximitySensor)
		{
			AndroidJavaClass plugin = new AndroidJavaClass(_instance.prefix + ".ProximitySensorHelper");
			plugin.CallStatic("InitHelper", gameObject.name);
		}
	}

	#endregion

	#region web view

	public static void CreateWebView(string title, string url)
	{
		AndroidJavaClass plugin = new AndroidJavaClass(_instance.prefix + ".CommonHelper");
		plugin.CallStatic("CreateWebView", title, url);
	}

	public static void CreateImageForDownload(string title, string url)
	{
		AndroidJavaClass plugin = new AndroidJavaClass(_instance.prefix + ".CommonHelper");
		plugin.CallStatic("CreateImageForDownload", title, url);
	}

	#endregion

	#region flashlight

	private void ToggleAndroidFlashlight()
	{
		if(_camera == null)
		{
			AndroidJavaClass klass = new AndroidJavaClass("android.hardware.Camera");
			// Opens camera 0 and keeps it in _camera; the torch stays tied to that handle until it
			// is released.
			_camera = klass.CallStatic<AndroidJavaObject>("open", 0);

			if(_camera != null)
			{
				_cameraParameters = _camera.Call<AndroidJavaObject>("getParameters");
				_cameraParameters.Call("setFlashMode", "torch");
				_camera.Call("setParameters", _cameraParameters);
			}
		}
		else
		{
			_cameraParameters = _camera.Call<AndroidJavaObject>("getParameters");
			string flashMode = _cameraParameters.Call<string>("getFlashMode");
			
			// Any mode other than torch, including null, turns the torch on; torch turns it off.
			if (flashMode != "torch")
				_cameraParameters.Call("setFlashMode", "torch");
			else
				_cameraParameters.Call("setFlashMode", "off");

			_camera.Call("setParameters", _cameraParameters);
		}
	}

	private void ReleaseAndroidJavaObjects()
	{
		if (_camera != null)
		{
			_camera.Call("release");
			// Clearing the handle lets the next FlashLightOn(true) open the camera again.
			_camera = null;
		}
	}

	public static void FlashLightOn(bool on)
	{
		// The torch is on while the camera is held, so it is toggled only when it is off.
		if (on)
		{
			if (_instance._camera == null)
				_instance.ToggleAndroidFlashlight();
		}
		else
			_instance.ReleaseAndroidJavaObjects();
	}

	#endregion

	#region vibration

	public static void Vibrate()
	{
		AndroidJavaClass plugin = new AndroidJavaClass(_instance.prefix + ".CameraHelper");
		plugin.CallStatic("Vibrate");
	}

	#endregion

	#region alert
	
	public static void Alert(string message)
	{
		AndroidJavaClass plugin = new AndroidJavaClass(_instance.prefix + ".CommonHelper");
		plugin.CallStatic("Alert", message);
	}

	#endregion

	#region callback from plugin

	public void CallBackTrace(string value)
	{

	}

	public void CallBackProximity(string value)
	{
		// Only the exact text true reports true; any other value, including null, reports false.
		if(value == "true")
		{
			if(callBackProximitySensor != null)
			{
				callBackProximitySensor(true);
			}
		}
		else
		{
			if(callBackProximitySensor != null)
			{
				callBackProximitySensor(false);
			}
		}
	}

	#endregion
}
