/*
 * Fills one log row with text and a background colour by message type: light grey for LOG, yellow
 * for WARNING and red for ERROR; other types keep the current colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class RowMessage : MonoBehaviour
{
	public Text Text_Message;
	public Image Image_Back;
	
	public void SetMessage(string message, Message_Type type)
	{
		Text_Message.text = message;

		switch (type)
		{
			case Message_Type.LOG: {	Image_Back.color = new Color(233f / 255, 233f / 255, 233f / 255); } break;
			case Message_Type.WARNING:{ Image_Back.color = new Color(1f, 241f / 255, 47f / 255); } break;
			case Message_Type.ERROR: { Image_Back.color = new Color(1f, 0f, 0f); } break;
			default: break;
		}
	}
}
