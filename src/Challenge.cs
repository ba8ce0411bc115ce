/*
 * Each Challenge is a level button registered under the key "Challenge " plus its GameObject name.
 * ChallengeParser reads the "challenges" XML resource, fills the nth registered challenge from the
 * nth challenge element, queues its hoops, then calls LoadCompleted to restore progress. Progress
 * lives under saveID as one int: -2 missing, -1 announced, 0 tried, 1 normal complete, 2 mirror
 * complete, 3 both. During a run, Reset copies the default* start values into the live fields, and
 * TriggerAbstractHoop overwrites them from hoop triggers. ChallengeVolatileProperty carries a
 * trigger's name and value and converts implicitly to float.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image), typeof(Button))]
public class Challenge : Multiton<Challenge> 
{
	/// <summary>
	/// The registry key comes from completeName, which Awake builds. An object named "7" registers
	/// as "Challenge 7", which is the key the parser uses for the seventh challenge element.
	/// </summary>
	public override string Name {
		get {
			return completeName;
		}
	}

	public enum Condition
	{
		Equal,
		Greater
	}

	public enum MirrorMode
	{
		None,
		Horizontal,
		Vertical,
		Both
	}

	public enum Difficulty
	{
		Easy,
		Medium,
		Hard
	}

	/// <summary>
	/// These fields are not serialized by Unity; ChallengeParser fills them instead of the
	/// Inspector.
	/// </summary>
	[NonSerialized]
	public string description = "ERROR_CHALLENGE";
	[NonSerialized]
	public string saveID = "default_save_id";
	[NonSerialized]
	public bool hasContinue = true;
	[NonSerialized]
	public float finishDistance;
	[NonSerialized]
	public Condition testCondition;
	[NonSerialized]
	public int swishAmount;
	[NonSerialized]
	public bool pixel;
	[NonSerialized]
	public bool narrow;
	[NonSerialized]
	public bool gravityCentered;
	[NonSerialized]
	public bool flapCentered;
	[NonSerialized]
	public bool invisible;
	[NonSerialized]
	public MirrorMode mirror;
	/// <summary>
	/// Each default* field holds the parsed start value, and the plain field beside it is the live
	/// value for the current run.
	/// </summary>
	[NonSerialized]
	public float defaultGravity = -40f;
	[NonSerialized]
	public float gravity;
	[NonSerialized]
	public float defaultFlapForce = 12f;
	[NonSerialized]
	public float flapForce;
	[NonSerialized]
	public float defaultScrollSpeed = 4f;
	[NonSerialized]
	public float scrollSpeed;
	[NonSerialized]
	public float defaultTimeScale = 1f;
	[NonSerialized]
	public float timeScale;
	private Queue<AbstractHoop> abstractHoops;
	private bool complete;
	private string completeName;
	private bool mirrorComplete;
	[SerializeField]
	private Difficulty difficulty;

	void Awake () {
		baseImage = GetComponent<Image>();
		button = GetComponent<Button>();
		// Child order matters: child 0 must hold the number Text and child 1 the new-pin Image.
		numberText = transform.GetChild(0).GetComponent<Text>();
		newPin = transform.GetChild(1).GetComponent<Image>();
		button.onClick.AddListener(Select);
		completeName = string.Format("Challenge {0}", name);
		Register();
	}

	/// <summary>
	/// The constructor body runs after the field initializers, so hasContinue ends up false. A
	/// challenge without a "continue" element therefore has no continue.
	/// </summary>
	public Challenge()
	{
		hasContinue = false;
		testCondition = Condition.Greater;
		swishAmount = 0;
		complete = false;
		finishDistance = 9;
	}

	/// <summary>
	/// Only these fields change here. Physics2D.gravity and Time.timeScale are written in this file
	/// only by TriggerAbstractHoop.
	/// </summary>
	public void Reset()
	{
		flapForce = defaultFlapForce;
		scrollSpeed = defaultScrollSpeed;
		gravity = defaultGravity;
		timeScale = defaultTimeScale;
	}

	public void TriggerAbstractHoop(AbstractHoop hoop)
	{
		foreach (ChallengeVolatileProperty p in hoop.GetTriggers()) {
			switch (p.name)
			{
				case "gravity":
				// The implicit float conversion lets the trigger be assigned straight to the
				// field.
				gravity = p;
				Physics2D.gravity = new Vector2(0, gravity);
				break;

				case "flapForce":
				flapForce = p;
				break;

				case "scrollSpeed":
				scrollSpeed = p;
				break;
				
				case "timeScale":
				timeScale = p;
				// Outside the Play state the value is only stored, and the engine time scale is
				// left as it is.
				if(Kernel.i.GetState() == Kernel.State.Play)
				{
					Time.timeScale = timeScale;
				}
				break;
			}
		}
	}

	public IEnumerable<AbstractHoop> hoops
	{
		get{
			// Yields nothing before the first AddHoop, whereas GetHoopCount and CannotWinCondition
			// need the queue to exist.
			if(abstractHoops == null) yield break;
			foreach(AbstractHoop h in abstractHoops) {
				yield return h;
			}
		}
	}

	public int GetHoopCount()
	{
		return abstractHoops.Count;
	}

	public void AddHoop(AbstractHoop hoop)
	{
		if(abstractHoops == null)
			abstractHoops = new Queue<AbstractHoop>();

		abstractHoops.Enqueue(hoop);
	}

	/// <summary>
	/// Greater with 10 hoops and swishAmount 6 allows 4 non-swishes, so the fifth makes the
	/// challenge unwinnable. Equal with swishAmount 3 and 10 hoops fails on a fourth swish or an
	/// eighth non-swish.
	/// </summary>
	public bool CannotWinCondition(int swishes, int notSwishes)
	{
		if(testCondition == Condition.Equal)
			return (swishes > swishAmount || notSwishes > abstractHoops.Count - swishAmount);
		else
			return (notSwishes > abstractHoops.Count - swishAmount);
	}

	public int GetSwishesNeeded()
	{
		return swishAmount;
	}

	public bool IsSwishChallenge()
	{
		return swishAmount > 0;
	}

	public bool IsEqualSwish()
	{
		return testCondition == Condition.Equal;
	}

	public bool IsComplete()
	{
		return complete;
	}

	/// <summary>
	/// Each mode returns early once it is already done, so prefs are written once per mode. The
	/// stored state merges both modes: normal writes 1, or 3 if mirror is done; mirror writes 2, or
	/// 3 if normal is done.
	/// </summary>
	public void Complete()
	{
		if (ChallengesPage.i.IsMirror()) {
			if(mirrorComplete) return;
			mirrorComplete = true;
			if (complete) {
				PlayerPrefs.SetInt(saveID, 3);
			}
			else {
				PlayerPrefs.SetInt(saveID, 2);
			}
			SetCompleted();
		}
		else {
			if(complete) return;
			complete = true;
			if (mirrorComplete) {
				PlayerPrefs.SetInt(saveID, 3);
			}
			else {
				PlayerPrefs.SetInt(saveID, 1);
			}
			SetCompleted();
		}
	}

	public bool IsMirrorComplete()
	{
		return mirrorComplete;
	}

	/// <summary>
	/// A missing key reads as -2, so any stored state counts as announced. SetAnounced only moves
	/// -2 to -1 and never lowers a higher state.
	/// </summary>
	public bool HasBeenAnounced()
	{
		return PlayerPrefs.GetInt(saveID, -2) > -2;
	}

	public void SetAnounced()
	{
		if (PlayerPrefs.GetInt(saveID, -2) == -2) {
			PlayerPrefs.SetInt (saveID, -1);
		}
	}

	public bool HasBeenTried()
	{
		return PlayerPrefs.GetInt(saveID, -2) > -1;
	}

	/// <summary>
	/// Here a missing key reads as -1, so both a missing key and -1 become 0, while states 0 to 3
	/// are left alone.
	/// </summary>
	public void SetTried()
	{
		if(PlayerPrefs.GetInt(saveID, -1) < 0)
		{
			PlayerPrefs.SetInt(saveID, 0);
		}
		newPin.enabled = false;
	}

	/// <summary>
	/// Test builds may force completion: each challenge except "1" takes 2 from
	/// staticUnlockNumberOfChallenges for state 3, or the last 1 for state 1. With 5, three
	/// challenges become 3, 3 and 1.
	/// </summary>
	public void LoadCompleted()
	{
		if (AppVersion.IsUA () && name != "1" && AppVersion.staticUnlockNumberOfChallenges > 0) {
			if (AppVersion.staticUnlockNumberOfChallenges > 1) {
				PlayerPrefs.SetInt(saveID, 3);
				AppVersion.staticUnlockNumberOfChallenges -= 2;
			}
			else {
				PlayerPrefs.SetInt(saveID, 1);
				AppVersion.staticUnlockNumberOfChallenges--;
			}
		}

		// The default branch covers -2, -1 and 0. State 2 marks mirror completion only, so the
		// button is painted as not completed for the normal view.
		switch (PlayerPrefs.GetInt(saveID, -2)) 
		{
		case 1:
			complete = true;
			SetCompleted();
			break;
		
		case 3:
			complete = true;
			mirrorComplete = true;
			SetCompleted();
			break;
		
		case 2:
			mirrorComplete = true;
			SetNotCompleted();
			break;

		default:
			SetNotCompleted();
			break;
		}

		// The pin stays visible until the stored state reaches 0 or higher.
		if(HasBeenTried())
		{
			newPin.enabled = false;
		}
		else
		{
			newPin.enabled = true;
		}
	}

	private void Select()
	{
		ChallengeDescriptionPage.i.ShowChallengeInfo(this);
	}

	private void SetCompleted()
	{
		// The difficulty enum indexes the colour table: Easy 0, Medium 1, Hard 2. Completed and
		// not-completed buttons swap the base and text colours.
		baseImage.color = difficultyColors[(int)difficulty];
		numberText.color = whiteColor;
	}

	private void SetNotCompleted()
	{
		baseImage.color = whiteColor;
		numberText.color = difficultyColors[(int)difficulty];
	}

	/// <summary>
	/// Counts normal completions only; mirror completions are counted separately below.
	/// </summary>
	public static int GetCompleteAmount()
	{
		int i = 0;

		foreach (Challenge c in Challenge.Enumerate()) {
			if (c.complete) {
				i++;
			}
		}

		return i;
	}

	public static int GetMirrorCompleteAmount()
	{
		int i = 0;

		foreach (Challenge c in Challenge.Enumerate()) {
			if (c.mirrorComplete) {
				i++;
			}
		}

		return i;
	}

	/// <summary>
	/// Repaints the button from whichever flag belongs to the mode being shown.
	/// </summary>
	public void ToggleMirror(bool mirror)
	{
		if (mirror) {
			if (mirrorComplete) {
				SetCompleted();
			}
			else {
				SetNotCompleted();
			}
		}
		else {
			if (complete) {
				SetCompleted();
			}
			else {
				SetNotCompleted();
			}
		}
	}

	private readonly static Color[] difficultyColors = new Color[]{new Color(0.4667f, 0.9137f, 0.3098f), new Color(0.9059f, 0.6118f, 0.1294f), new Color(0.9098f, 0.2196f, 0.2196f)};
	private readonly static Color whiteColor = new Color(0.9569f, 0.9569f, 0.9569f);
	private Image baseImage;
	private Button button;
	private Text numberText;
	private Image newPin;
}

public static class ChallengeParser
{
	/// <summary>
	/// Set after the first successful parse and checked together with Challenge 1's saveID.
	/// </summary>
	private static bool loaded = false;
	private static Dictionary<string, int> gt;
	private static Dictionary<string, int> gu;
	/// <summary>
	/// Runs once per scene's challenges; later calls do nothing even if the resource changed. A
	/// scene loaded later holds new challenges, still without their data.
	/// </summary>
	public static void LoadChallenges()
	{
		// Returns early only when Challenge 1 already carries a parsed saveID. If it still has the
		// default, the file is parsed again even after an earlier load. "Challenge 1" must already
		// be registered.
		if(loaded && Challenge.Get("Challenge 1").saveID != "default_save_id") return;
		TextAsset ta = (TextAsset)Resources.Load("challenges");
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		doc.LoadXml(ta.text);
		// Only the children of doc.FirstChild are scanned, so the resource's first node must be
		// the element that holds the challenge entries.
		BuildChallenges(doc.FirstChild);
		loaded = true;
	}

	private static void BuildChallenges(System.Xml.XmlNode document)
	{
		List<Challenge> challenges = new List<Challenge>();
		int count = 0;

		foreach(System.Xml.XmlNode branch in document.ChildNodes)
		{
			if(branch.Name != "challenge") continue;

			// The counter advances before the lookup, so the nth challenge element always maps to
			// "Challenge n", even if an earlier lookup threw and was skipped.
			count++;
			Challenge chal;
			try
			{
				chal = Challenge.Get(string.Format("Challenge {0}", count));
			}
			catch
			{
				continue;
			}

			foreach(System.Xml.XmlNode child in branch.ChildNodes)
			{
				switch(child.Name)
				{
					case "description":
					chal.description = child.Attributes["value"].Value;
					break;

					case "saveID":
					// The stored key is prefixed: a value of "4" becomes "Challenge 4".
					chal.saveID = string.Format("Challenge {0}", child.Attributes["value"].Value);
					break;

					case "scrollSpeed":
					chal.defaultScrollSpeed = float.Parse(child.Attributes["value"].Value, CultureInfo.InvariantCulture);
					break;

					case "gravity":
					chal.defaultGravity = float.Parse(child.Attributes["value"].Value, CultureInfo.InvariantCulture);
					break;

					case "flapForce":
					chal.defaultFlapForce = float.Parse(child.Attributes["value"].Value, CultureInfo.InvariantCulture);
					break;

					case "continue":
					chal.hasContinue = child.Attributes["value"].Value == "true";
					break;

					case "winSwishes":
					string value = child.Attributes["value"].Value;
					// The first character is always a marker and is dropped. "=3" gives Equal with
					// 3, while ">5" gives Greater with 5.
					if(value[0] == '=')
						chal.testCondition = Challenge.Condition.Equal;
					else
						chal.testCondition = Challenge.Condition.Greater;
					chal.swishAmount = int.Parse(value.Substring(1));
					break;

					case "pixel":
					chal.pixel = child.Attributes["value"].Value == "true";
					break;

					case "narrow":
					chal.narrow = child.Attributes["value"].Value == "true";
					break;

					case "gravityCentered":
					chal.gravityCentered = child.Attributes["value"].Value == "true";
					break;

					case "flapCentered":
					chal.flapCentered = child.Attributes["value"].Value == "true";
					break;

					case "invisible":
					chal.invisible = child.Attributes["value"].Value == "true";
					break;

					case "mirror":
					switch(child.Attributes["value"].Value)
					{
						case "horizontal":
							chal.mirror = Challenge.MirrorMode.Horizontal;
							break;
						case "vertical":
							chal.mirror = Challenge.MirrorMode.Vertical;
							break;
						case "both":
							chal.mirror = Challenge.MirrorMode.Both;
							break;
						default:
							chal.mirror = Challenge.MirrorMode.None;
							break;
					}
					break;

					case "timeScale":
					chal.defaultTimeScale = float.Parse(child.Attributes["value"].Value, CultureInfo.InvariantCulture);
					break;

					case "finishDistance":
					chal.finishDistance = float.Parse(child.Attributes["value"].Value, CultureInfo.InvariantCulture);
					break;

					case "hoop":
					AbstractHoop hoop = LoadHoop(child);
					// Hoops are queued in file order.
					chal.AddHoop(hoop);
					break;
				}
			}

			challenges.Add(chal);
			// Runs after every child element has been applied, so saveID is final before progress
			// is read.
			chal.LoadCompleted();
		}
	}

	/// <summary>
	/// The hoop's "value" attribute names its type. Child elements set its shape and motion fields,
	/// and the four physics names become triggers that TriggerAbstractHoop applies.
	/// </summary>
	private static AbstractHoop LoadHoop(System.Xml.XmlNode node)
	{
		AbstractHoop hoop = new AbstractHoop();
		hoop.type = node.Attributes["value"].Value;
		foreach(System.Xml.XmlNode att in node.ChildNodes)
		{
			switch(att.Name)
			{
				case "height":
				hoop.height = float.Parse(att.Attributes["value"].Value, CultureInfo.InvariantCulture);
				break;

				case "angle":
				hoop.angle = float.Parse(att.Attributes["value"].Value, CultureInfo.InvariantCulture);
				break;

				case "width":
				hoop.width = float.Parse(att.Attributes["value"].Value, CultureInfo.InvariantCulture);
				break;

				case "speed":
				hoop.speed = float.Parse(att.Attributes["value"].Value, CultureInfo.InvariantCulture);
				break;

				case "distance":
				hoop.distance = float.Parse(att.Attributes["value"].Value, CultureInfo.InvariantCulture);
				break;

				case "bound":
				hoop.bound = float.Parse(att.Attributes["value"].Value, CultureInfo.InvariantCulture);
				break;

				case "startPosition":
				hoop.startPosition = float.Parse(att.Attributes["value"].Value, CultureInfo.InvariantCulture);
				break;

				case "startDirection":
				hoop.startDirection = att.Attributes["value"].Value;
				break;

				case "fromRight":
				hoop.fromRight = att.Attributes["value"].Value == "true";
				break;

				case "scrollSpeed":
				hoop.AddTrigger(new ChallengeVolatileProperty("scrollSpeed", float.Parse(att.Attributes["value"].Value, CultureInfo.InvariantCulture)));
				break;

				case "gravity":
				hoop.AddTrigger(new ChallengeVolatileProperty("gravity", float.Parse(att.Attributes["value"].Value, CultureInfo.InvariantCulture)));
				break;

				case "flapForce":
				hoop.AddTrigger(new ChallengeVolatileProperty("flapForce", float.Parse(att.Attributes["value"].Value, CultureInfo.InvariantCulture)));
				break;
				
				case "timeScale":
				hoop.AddTrigger(new ChallengeVolatileProperty("timeScale", float.Parse(att.Attributes["value"].Value, CultureInfo.InvariantCulture)));
				break;
			}
		}

		return hoop;
	}
}

/// <summary>
/// Pairs a run setting's name with the value a hoop sets it to.
/// </summary>
public class ChallengeVolatileProperty
{
	public readonly string name;
	private float value;

	public ChallengeVolatileProperty(string name, float value)
	{
		this.name = name;
		this.value = value;
	}

	/// <summary>
	/// Lets TriggerAbstractHoop assign a trigger directly to its float fields.
	/// </summary>
	public static implicit operator float(ChallengeVolatileProperty p)
	{
		return p.value;
	}
}
