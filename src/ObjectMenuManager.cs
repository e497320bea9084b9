/*
 * Window that fills a fixed list of buttons from IData entries and places itself near a screen
 * point. SetMenu shuffles the entries and binds each button either to a DataButton action or to a
 * DataMenu that rebuilds this menu from its sub-elements. Show and Hide toggle the window, and
 * Hide also resets every button and the proposition text. SetPosition stores a point, and a
 * coroutine running at end of frame moves the window there, kept inside the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using RadialMenu;

public class ObjectMenuManager : UIWindow
{
	public Text PropositionText;
	public List<ObjectMenuButton> ResponseTextList;
	public GameObject PropositionGroup;
	public GameObject ResponsesGroup;
	public RectTransform QuitBtnRectTransform;
	
	private Vector2 m_objectPos = Vector2.zero;

	void Awake()
	{
		GUIManager.Instance.AddWindow(this);
		this.gameObject.SetActive(false);
		ResponsesGroup.transform.localScale = new Vector3(0, 1, 1);
		PropositionGroup.transform.localScale = new Vector3(0, 0, 1);
		base.Hide();
	}	
	public override void Show()
	{
		// The state guards make repeated Show or Hide calls do nothing.
		if (windowState != WindowState.Open)
		{
			this.gameObject.SetActive(true);
			GetComponent<Animator>().SetBool("Open", true);
			base.Show();
		}
	}

	public override void Hide()
	{
		if (windowState != WindowState.Close)
		{
			base.Hide();
			this.gameObject.SetActive(false);
			Reset();
		}
	}

	/// <summary>
	/// This only sets the animator's Close flag and does not close the window itself.
	/// </summary>
	public void AskHide()
	{
		GetComponent<Animator>().SetBool("Close", true);
	}

	private void Reset()
	{
		PropositionText.text = string.Empty;
		foreach (ObjectMenuButton resp in ResponseTextList)
		{
			resp.Reset();
		}
	}

	public void SetMenu(List<IData> ResponseList, string _propostionText = "")
	{
		if (_propostionText != string.Empty)
		{
			PropositionText.text = PropositionTextSet(_propostionText);
		}
		int nb = 0;
		// Four times, one of the first two entries is moved to the end. For example, [A,B,C] with
		// picks 0,1,0,0 becomes [B,C,A], [B,A,C], [A,C,B], then [C,B,A].
		if (ResponseList.Count > 1)
		{
			for(int i = 0; i < 4; i++)
			{
				int shuffle = UnityEngine.Random.Range(0,2);
				IData tempData = ResponseList[shuffle];
				ResponseList.RemoveAt(shuffle);
				ResponseList.Add(tempData);
			}
		}
		foreach (ObjectMenuButton resp in ResponseTextList)
		{
			// With a single entry, only the second button (nb == 1) is filled, and the other
			// buttons are left untouched.
			if (ResponseList.Count == 1)
			{
				if (nb == 1)
				{
					if (ResponseList[0] != null)
					{
						IData tempResp = ResponseList[0];
						if (tempResp is DataButton)
							resp.Init((tempResp as DataButton).action, tempResp.name);
						else if (tempResp is DataMenu)
							resp.Init(() => { SetMenu((tempResp as DataMenu).elements, TextManager.GetText(tempResp.name)); Show(); }, tempResp.name);
					}
				}
			}
			else
			{
				if (nb < ResponseList.Count)
				{
					if (ResponseList[nb] != null)
					{
						IData tempResp = ResponseList[nb];
						// A DataMenu button rebuilds the menu from its elements, reopens it and
						// positions it again.
						if (tempResp is DataButton)
							resp.Init((tempResp as DataButton).action, tempResp.name);
						else if (tempResp is DataMenu)
							resp.Init(() => { SetMenu((tempResp as DataMenu).elements, TextManager.GetText(tempResp.name)); Show(); StartCoroutine(SetMenuPosition()); }, tempResp.name);
					}
				}
				else
				{
					// Buttons beyond the entry count are shown with no action and no label.
					resp.Init(null, string.Empty);
					Debug.Log("pas de text");
				}
			}
			nb++;
		}
	}

	public void SetPosition(Vector2 _pos)
	{
		m_objectPos = _pos;

		StartCoroutine(SetMenuPosition());
	}

	IEnumerator SetMenuPosition()
	{
		yield return new WaitForEndOfFrame();

		Vector2 _calcPos = m_objectPos;
		// Adds the offset from the quit button to the window's x, so after the move the quit
		// button's x lands on the target point.
		_calcPos.x += GetComponent<RectTransform>().position.x - QuitBtnRectTransform.position.x;

		// The clamps keep half the window's width and height on each side of its position inside
		// the screen. For example, with width 200, screen width 1920 and x 1900, x becomes 1820.
		if (_calcPos.x + (GetComponent<RectTransform>().rect.width / 2) > Screen.width)
		{
			_calcPos.x = Screen.width - GetComponent<RectTransform>().rect.width / 2;
		}
		if (_calcPos.x - (GetComponent<RectTransform>().rect.width / 2) < 0)
		{
			_calcPos.x = GetComponent<RectTransform>().rect.width / 2;
		}
		if (_calcPos.y - (GetComponent<RectTransform>().rect.height / 2) < 0)
		{
			_calcPos.y = GetComponent<RectTransform>().rect.height / 2;
		}
		if (_calcPos.y + (GetComponent<RectTransform>().rect.height / 2) > Screen.height)
		{
			_calcPos.y = Screen.height - GetComponent<RectTransform>().rect.height / 2;
		}

		GetComponent<RectTransform>().position = _calcPos;
	}

	string PropositionTextSet(string _propostionText)
	{
		// Inserts a line break before the first space at or past half the length. For "open the
		// red door" (17 characters, half 8), the break goes at index 8, and the space stays after
		// the break.
		int size = _propostionText.Length;
		List<int> indexes = new List<int>();

		for (int id = _propostionText.IndexOf(' '); id > -1; id = _propostionText.IndexOf(' ', id + 1))
		{
			indexes.Add(id);
		}

		int change = 0;
		foreach (int id in indexes)
		{
			// change == 0 allows only one insertion, so the space indexes found earlier are not
			// shifted by the inserted character.
			if (id >= (size / 2) && change == 0)
			{
				change = id;
				StringBuilder sb = new StringBuilder(_propostionText);
				sb.Insert(change, "\n");

				_propostionText = sb.ToString();
			}
		}
		return _propostionText;
	}
}
