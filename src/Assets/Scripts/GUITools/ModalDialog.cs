/*
 * Runs a modal message box through static state that callers poll. StartDialog adds a ModalDialog
 * component to the given object, and Init stores the text, buttons and countdown and marks the
 * dialog active, which also stops GUITools from running its callbacks. Start, which Unity calls
 * afterwards, resets the result to Pending and lays out the window. FixedUpdate advances the
 * countdown or the waiting dots, and OnGUI draws the box and records the pressed button. A button
 * press or EscapeKey sets dialogFinished and calls EndDialog, after which IsDialogDone and
 * GetDialogResult report the outcome.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ModalDialog : MonoBehaviour
{
	[NonSerialized]
	private static bool dialogActive;
	[NonSerialized]
	private static DialogResult dialogResult;
	/// <summary>
	/// Set by a button press or EscapeKey and cleared by the next Init. It stays true after
	/// EndDialog so callers can still read it.
	/// </summary>
	[NonSerialized]
	private static bool dialogFinished;
	[NonSerialized]
	private static ModalDialog dialog;
	[NonSerialized]
	private static GameObject parentObject;
	private bool done;
	private float timer;
	private Rect windowRect;
	private Rect frameRect;
	public DialogButtons buttons;
	private string captionText;
	private string text;
	private string buttonText;
	private string countdownText;
	private bool isWaitDialog;

	public ModalDialog()
	{
		this.buttons = DialogButtons.YesNo;
	}

	public virtual void Start()
	{
		this.done = false;
		dialogResult = DialogResult.Pending;
		this.frameRect = GUITools.GetRect(0.18f, 0.2f, 0.64f, 0.6f);
		this.windowRect = GUITools.GetRect(0.185f, 0.21f, 0.63f, 0.58f);
	}

	private void Init(string text, string buttonText, string caption, DialogButtons button, float countdown)
	{
		this.buttons = button;
		this.text = text;
		// An empty buttonText falls back to a localized default label.
		if (!buttonText.Equals(string.Empty))
			this.buttonText = buttonText;
		else
			this.buttonText = Localization.GetText(46);
		this.captionText = caption;
		dialogFinished = false;
		this.timer = countdown;
		// The countdown as text, so 3 becomes "3"; for YesNo dialogs FixedUpdate rewrites it each
		// step.
		this.countdownText = countdown + string.Empty;
		// For OK and None dialogs, the literal text _wait shows animated dots in place of the
		// message.
		this.isWaitDialog = text.Equals("_wait");
		if (this.buttons == DialogButtons.None || this.isWaitDialog)
		{
			// Wait and button-less dialogs use timer as a 0.5 s dot interval and start with no
			// dots.
			this.timer = 0.5f;
			this.countdownText = string.Empty;
		}
		dialogActive = true;
	}

	public virtual void FixedUpdate()
	{
		// wait dialog
		if (this.isWaitDialog)
		{
			// Every 0.5 s a dot is added, cycling "", ".", "..", "..." and back to empty when a
			// fourth dot would appear.
			this.timer -= Time.deltaTime;
			// _wait
			if (this.timer <= 0)
			{
				this.timer = 0.5f;
				this.countdownText = this.countdownText + ".";
				if (this.countdownText.Equals("...."))
					this.countdownText = string.Empty;
			}
		}
		// YesNo dialog
		switch (this.buttons)
		{
			case DialogButtons.YesNo:
			{
				// Dividing by Time.timeScale cancels the game's time scale, so the countdown keeps
				// pace with real time.
				this.timer -= Time.deltaTime / Time.timeScale;
				// The shown value is the timer rounded up, so 2.3 shows 3 and 0.4 shows 1.
				this.countdownText = string.Empty + Mathf.Floor(this.timer + 1);
				break;
			}
		}
	}

	public virtual void OnGUI()
	{
		// Nothing is drawn once the dialog is finished, which covers the 0.1 s before EndDialog's
		// delayed Destroy removes the component.
		if (dialogFinished)
			return;
		GUI.skin = GUITools.GetInstance().dialogSkin;
		GUI.skin.textField.fontSize = Screen.width / 33;
		GUI.skin.box.fontSize = Screen.width / 33;
		GUI.skin.box.alignment = TextAnchor.MiddleCenter;
		GUI.skin.button.fontSize = Screen.width / 25;
		GUI.skin.label.fontSize = Screen.width / 33;
		GUI.DrawTexture(this.windowRect, GUITools.GetInstance().textures[13]);
		GUITools.GetInstance().DrawFrame(this.frameRect);
		GUI.Box(GUITools.captionRect, this.captionText);
		switch (this.buttons)
		{
			case DialogButtons.YesNo:
			{
				GUI.Label(GUITools.GetRect(0.21f, 0.23f, 0.58f, 0.54f), this.text);
				// Yes stays hidden behind the countdown box while the timer is positive, but No is
				// always clickable. A countdown of 0 shows Yes at once.
				if (this.timer > 0)
					GUI.Box(GUITools.GetRect(0.18f, 0.83f, 0.31f, 0.14f), this.countdownText);
				else if (GUI.Button(GUITools.GetRect(0.18f, 0.83f, 0.31f, 0.14f), Localization.GetText(78)))
				{
					dialogResult = DialogResult.Yes;
					dialogFinished = true;
					EndDialog();
				}
				if (GUI.Button(GUITools.GetRect(0.51f, 0.83f, 0.31f, 0.14f), Localization.GetText(79)))
				{
					dialogResult = DialogResult.No;
					dialogFinished = true;
					EndDialog();
				}
				break;
			}
			case DialogButtons.OK:
			{
				if (this.isWaitDialog)
					GUI.Label(GUITools.GetRect(0.21f, 0.23f, 0.58f, 0.54f), this.countdownText);
				else
					GUI.Label(GUITools.GetRect(0.21f, 0.23f, 0.58f, 0.54f), this.text);
				// The single button counts as Yes.
				if (GUI.Button(GUITools.backButtonRect, this.buttonText))
				{
					dialogResult = DialogResult.Yes;
					dialogFinished = true;
					EndDialog();
				}
				break;
			}
			case DialogButtons.None:
			{
				// Button-less dialogs have no button to finish them; they end through EscapeKey or
				// a direct EndDialog call.
				GUI.Label(GUITools.GetRect(0.21f, 0.23f, 0.58f, 0.54f), this.countdownText);
				break;
			}
		}
	}

	public static void EndDialog()
	{
		dialogActive = false;

		// Destroy is delayed by 0.1 s, and dialogFinished stops OnGUI from drawing in the
		// meantime.
		ModalDialog.Destroy(dialog, 0.1f);
		dialog = null;
	}

	public static void StartDialog(GameObject parent, string text, string caption, DialogButtons button, float countdown)
	{
		// Each overload replaces the static dialog reference. They differ only in which button
		// label and countdown they pass, using empty or 0 where one is not given.
		dialog = parent.AddComponent(typeof(ModalDialog)) as ModalDialog;
		dialog.Init(text, string.Empty, caption, button, countdown);
		parentObject = parent;
	}

	public static void StartDialog(GameObject parent, string text, string caption, string buttonString, DialogButtons button, float countdown)
	{
		dialog = parent.AddComponent(typeof(ModalDialog)) as ModalDialog;
		dialog.Init(text, buttonString, caption, button, countdown);
		parentObject = parent;
	}

	public static void StartDialog(GameObject parent, string text, string caption, string buttonString, DialogButtons button)
	{
		dialog = parent.AddComponent(typeof(ModalDialog)) as ModalDialog;
		dialog.Init(text, buttonString, caption, button, 0);
		parentObject = parent;
	}

	public static void StartDialog(GameObject parent, string text, string caption, DialogButtons button)
	{
		dialog = parent.AddComponent(typeof(ModalDialog)) as ModalDialog;
		dialog.Init(text, string.Empty, caption, button, 0);
		parentObject = parent;
	}

	public static void EscapeKey()
	{
		if (!dialogActive)
			return;
		// YesNo maps Escape to No and OK maps it to Yes; for None the result is left unchanged.
		switch (dialog.buttons)
		{
			case DialogButtons.YesNo:
			{
				dialogResult = DialogResult.No;
				break;
			}
			case DialogButtons.OK:
			{
				dialogResult = DialogResult.Yes;
				break;
			}
		}
		dialogFinished = true;
		EndDialog();
	}

	public static bool IsDialogDone()
	{
		return dialogFinished;
	}

	public static bool IsDialogActive()
	{
		return dialogActive;
	}

	public static DialogResult GetDialogResult()
	{
		return dialogResult;
	}
}
