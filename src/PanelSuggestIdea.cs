/*
 * Feedback form. Enabling the panel resets it to an empty message. Send posts the text with a
 * fixed id field, then shows either a thanks label that closes the panel or an error label that
 * brings the form back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;


public class PanelSuggestIdea : MonoBehaviour
{
	public Text Text_Message;
	public GameObject Text_Thanks;
	public GameObject Text_Sending;
	public GameObject Text_Error;
	public GameObject Content;

	void Start()
	{
	}

	private void OnEnable()
	{
		Text_Thanks.gameObject.SetActive(false);
		Text_Sending.gameObject.SetActive(false);
		Text_Error.gameObject.SetActive(false);
		Content.SetActive(true);
		Text_Message.text = string.Empty;
	}

	public void Trigger_ButtonClick_Send()
	{
		Debug.Log("Text_Message = " + Text_Message.text);
		// An empty message sends nothing and leaves the form as it is.
		if(Text_Message.text.Length > 0)
		{
			Text_Sending.gameObject.SetActive(true);
			Content.SetActive(false);
			StartCoroutine(Request());
		}
	}

	IEnumerator Request()
	{
		WWWForm form = new WWWForm();
        form.AddField("id", "Magic_Hero_2");
        form.AddField("message", Text_Message.text);

		UnityWebRequest www = UnityWebRequest.Post("http://www.studio.example/api/feedback", form);
		yield return www.Send();
		Text_Thanks.gameObject.SetActive(false);
		Text_Sending.gameObject.SetActive(false);
		Text_Error.gameObject.SetActive(false);

		// Only network errors take this branch. A response with an HTTP error status still shows
		// the thanks label.
		if (www.isNetworkError)
		{
			Debug.Log(www.error);
			Text_Error.gameObject.SetActive(true);
			// After 0.8 seconds the form returns with the typed text kept, so the player can send
			// it again.
			ManagerTime.Instance.Delay(0.8f, delegate()
			{
				Content.SetActive(true);
			});
		}
		else
		{
			Text_Thanks.gameObject.SetActive(true);
			ManagerTime.Instance.Delay(0.9f, delegate()
			{
				this.gameObject.SetActive(false);
			});
			Debug.Log("Form upload complete!");
		}
		www.Dispose();
	}
}
