/*
 * Describes one immediate-mode GUI element that can be set up in the inspector: a box, button,
 * toggle, label or image. The constructor fills a draw table indexed by Type, and Show, called
 * from OnGUI, runs the matching entry. Buttons and toggles report through one registered callback,
 * which defaults to a no-op. When the global GUI is disabled, elements marked canBeDisabled draw
 * with their disabled style and content and ignore input.
 */
using UnityEngine;



[System.Serializable]
public class GUIItemData
{
	public Rect rect;
	[System.Serializable]
	public enum Type
	{
		Box,
		Button,
		Toggle,
		Label,
		Image,
	};
	public Type type;

	public GUIStyle style;
	public GUIStyle disabledStyle;
	public GUIContent content;
	public GUIContent disabledContent;
	
	//Only used for Image
	public Texture Image;
	public Rect ImageRect;
	Rect textureRect;
	public bool bVal;
	bool prevbVal;
	
	private delegate void DrawFunction();
	/// <summary>
	/// The five slots line up with the five Type values, so adding a Type needs a slot and a draw
	/// method here.
	/// </summary>
	private DrawFunction[] DrawGUI = new DrawFunction[5];
	private OnClick OnClickFunction;
	private OnToggle OnToggleFunction;
	public delegate void OnClick();
	public delegate void OnToggle(bool bVal);
	public bool canBeDisabled = false;
	public bool fadeIn = false;
	public bool fadeOut = false;
	public bool showRed = false;
	GUIItemData()
	{
		DrawGUI[(int)Type.Box] = DrawBox;
		DrawGUI[(int)Type.Button] = DrawButton;
		DrawGUI[(int)Type.Toggle] = DrawToggle;
		DrawGUI[(int)Type.Label] = DrawLabel;
		DrawGUI[(int)Type.Image] = DrawImage;
		OnClickFunction += DummyOnClick;
        OnToggleFunction += DummyOnToggle;
	}

	/// <summary>
	/// Image has no case, so its style is left unchanged.
	/// </summary>
	public void SetSkin(GUISkin skin)
	{
		switch(type)
		{
		case Type.Box:
			style = skin.box;
			break;
		case Type.Button:
			style = skin.button;
			break;
		case Type.Toggle:
			style = skin.toggle;
			break;
		case Type.Label:
			style = skin.label;
			break;
		}
	}

	void DummyOnClick()
	{
	}
    void DummyOnToggle(bool b)
    {
    }
	
	public void InitTextureRect(Rect rc)
	{
		ImageRect = rc;
	}

	void DrawImage()
	{
		GUI.BeginGroup(rect);
		// BeginGroup makes ImageRect relative to rect's top-left corner.
		GUI.DrawTexture(ImageRect, Image);
		GUI.EndGroup();
	}
	
	void DrawButton()
	{
		if(GameStateManager.Instance.gui)
		{
			if(!GameStateManager.Instance.gui.enableGUI && canBeDisabled)
			{
				// The click result is discarded, so a disabled button never calls its handler.
				GUI.Button(rect, disabledContent, disabledStyle);
				return;
			}
		}
		if(GUI.Button(rect, content, style))
		{
			OnClickFunction();
		}
	}
	
	void DrawToggle()
	{
		if(GameStateManager.Instance.gui)
		{
			if(!GameStateManager.Instance.gui.enableGUI && canBeDisabled)
			{
				// The returned value is ignored, so a disabled toggle keeps its state.
				GUI.Toggle(rect, bVal, disabledContent, disabledStyle);
			}
			else
			{
				prevbVal = bVal;
				bVal = GUI.Toggle(rect, bVal, content, style);
				// The callback fires only when the value actually changes, not on every repaint.
				if(prevbVal != bVal)
				{
					OnToggleFunction(bVal);
				}
			}
		}
		else
		{
			prevbVal = bVal;
			bVal = GUI.Toggle(rect, bVal, content, style);
			if(prevbVal != bVal)
			{
				OnToggleFunction(bVal);
			}
		}
	}
	public void SetToggleValue(bool b)
	{
		bVal = b;
		// Setting prevbVal too keeps the next draw from treating this as a user change.
		prevbVal = b;
	}
	
	void DrawLabel()
	{
		GUI.Label(rect, content, style);
	}
	
	void DrawBox()
	{
		GUI.Box(rect, content, style);
	}
	
	public void RegisterOnClick(OnClick onClickFunc)
	{
		// Assignment replaces the previous handler, so only one handler is active at a time.
		OnClickFunction = onClickFunc;
	}
    public void RegisterOnToggle(OnToggle onToggleFunc)
    {
        OnToggleFunction = onToggleFunc;
    }
	public void SetRect(float x, float y, float w,float h)
	{
		// The arguments are fractions of the screen; x 0.25 on a 1920-wide screen gives 480.
		rect = new Rect(x * Screen.width, y * Screen.height, w * Screen.width, h * Screen.height);
	}
	
	public void Show()
	{
		Color c = GUI.color;
		if(showRed)
		{
			GUI.color = Color.red;
		}
		DrawGUI[(int)type]();
		// The colour is restored so the red tint does not spread to later GUI calls.
		GUI.color = c;
	}
	
	public bool GetVal()
	{
		return bVal;
	}
}
