/*
 * Runs one play session of the game: the day setup, the in-game clock, oxygen drain, HP, the
 * poster point goal, ambient sounds and the HUD. Start builds the lobby state from the saved day.
 * StartDoor then sets that day's point goal and unit data and either starts play or hands control
 * to the radio story. FixedUpdate and Update share the static startGame flag, the clock fields,
 * oxygen, HP and point. They advance the timer, drain oxygen, refill it, check for a win and drive
 * the day-9 ending. DamageType and PlusHP are the entry points that change HP and redraw its bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	public static GameManager Inst { get; private set; }

	private void Awake()
	{
		// Last instance to wake becomes the global Inst that other managers reach through.
		GameManager.Inst = this;
	}

	private void Start()
	{
		// The static damage and creation counters outlive scene reloads, so each new scene clears
		// them here.
		GameManager.dmg = (GameManager.creationUnit = 0);
		this.day = MainManuManager.Inst.statData._Day;
		GameManager.manual = this.manualUI.gameObject.GetComponent<ManualManager>();
		this.fan.SetActive(false);
		this.gas.SetActive(false);
		this.verText.text = "v" + Application.version;
		this.TimeText.text = string.Format("{0:00}:{1:00}:{2:00}", this.Hour, this.Minute, this.Second);
		this.noTimer = false;
		this.TimeText.gameObject.SetActive(true);
		// HP and HPMax both start at 3; PlusHP later clamps HP down whenever HPMax has been
		// lowered to 2 or 1.
		this.HP = (this.HPMax = 3f);
		this.oxygen = 100;
		this.oxygenSecond = 5f;
		this.refilOxygenGage.SetActive(false);
		GameManager.startGame = false;
		this.lobbyUI.SetActive(false);
		this.InGameUI.SetActive(false);
		this.stars[0].SetActive(false);
		this.stars[1].SetActive(false);
		this.stars[2].SetActive(false);
		// Day 7 and later count as post-game, so the first star shows.
		if (this.day >= 7)
		{
			this.stars[0].SetActive(true);
		}
		if (this.day <= 0)
		{
			this.dayText.text = "Training";
		}
		else if (this.day == 1)
		{
			this.dayText.text = "Day I";
		}
		else if (this.day == 2)
		{
			this.dayText.text = "Day II";
		}
		else if (this.day == 3)
		{
			this.dayText.text = "Day III";
		}
		else if (this.day == 4)
		{
			this.dayText.text = "Day IV";
		}
		else if (this.day == 5)
		{
			this.dayText.text = "Day V";
		}
		else if (this.day == 6)
		{
			this.dayText.text = "D-DAY";
		}
		else if (this.day >= 7)
		{
			this.dayText.text = "DAY ?";
		}
		// endContent is a one-shot static flag: it shows the end-content UI for this scene load
		// only and is cleared straight away.
		if (GameManager.endContent)
		{
			this.endContentUI.gameObject.SetActive(this.endContentUI.enabled = true);
			GameManager.endContent = false;
			return;
		}
		this.endContentUI.gameObject.SetActive(this.endContentUI.enabled = false);
	}

	private void FixedUpdate()
	{
		if (GameManager.startGame)
		{
			// Each minute the recorded mic clip plays once in the 5 to 6 second window and is
			// dropped in the 10 to 11 second window. Mic.RecSnd can then record a new one at the
			// next minute rollover.
			if (this.Second < 6f && this.Second >= 5f && !Mic.aud.isPlaying && Mic.aud.clip != null)
			{
				Mic.aud.Play();
			}
			if (this.Second < 11f && this.Second >= 10f && Mic.aud.clip != null)
			{
				Mic.aud.clip = null;
			}
			// Minute rollover. Random.Range(0, 101) returns 0 to 100, so "<= 50" fires on 51 of
			// 101 values, about 50.5%.
			if (this.Second > 59f)
			{
				if (UnityEngine.Random.Range(0, 101) <= 50 && !this.newWave.isPlaying)
				{
					this.newWave.Play();
				}
				if (UnityEngine.Random.Range(0, 101) <= 30 && !this.elevat.isPlaying)
				{
					this.elevat.Play();
				}
				if (UnityEngine.Random.Range(0, 101) <= 45 && !this.lAsTwAve.isPlaying)
				{
					this.lAsTwAve.Play();
				}
				if (UnityEngine.Random.Range(0, 101) <= 55 && !this.waterDrop.isPlaying)
				{
					this.waterDrop.Play();
				}
				if (UnityEngine.Random.Range(0, 101) <= 30 && Mic.aud.clip == null)
				{
					Mic.RecSnd();
				}
				// The easter-egg flicker grows more likely with the day: about 11% on day 4, 30%
				// on day 5 and 50% from day 6. It is skipped while one is already showing.
				if (this.day >= 4 && !this.easterEggImage.activeSelf)
				{
					if (this.day == 4 && UnityEngine.Random.Range(0, 101) <= 10)
					{
						base.StartCoroutine(this.EasterEggFlicker());
					}
					if (this.day == 5 && UnityEngine.Random.Range(0, 101) <= 30)
					{
						base.StartCoroutine(this.EasterEggFlicker());
					}
					if (this.day >= 6 && UnityEngine.Random.Range(0, 101) <= 50)
					{
						base.StartCoroutine(this.EasterEggFlicker());
					}
				}
				// Resetting StartSec restarts Second from zero, because Second is measured as
				// Time.time minus StartSec.
				this.StartSec = Time.time;
				this.Second = 0f;
				this.Minute += 1f;
				if (this.Minute > 59f)
				{
					this.StartSec = Time.time;
					this.Minute = 0f;
					this.Hour += 1f;
				}
			}
			else
			{
				this.Second = Time.time - this.StartSec;
			}
			// lastAnnounce makes this block run once per whole second rather than once per physics
			// step. Its initial -1 lets second 1 count.
			int num = Mathf.FloorToInt(this.Second);
			if (num > 0 && num % 1 == 0 && num != this.lastAnnounce)
			{
				// Each second both the player's and the scanner's oxygen lose a random 0 to 2
				// (days 1-2), 0 to 3 (days 3-4) or 0 to 4 (day 5+). Day 0 has no drain. An active
				// fan adds 0 to 1 more.
				if (this.day >= 1 && this.day <= 2)
				{
					this.oxygen -= UnityEngine.Random.Range(0, 3);
					this.scanner.oxygen -= UnityEngine.Random.Range(0, 3);
				}
				else if (this.day >= 3 && this.day <= 4)
				{
					this.oxygen -= UnityEngine.Random.Range(0, 4);
					this.scanner.oxygen -= UnityEngine.Random.Range(0, 4);
				}
				else if (this.day >= 5)
				{
					this.oxygen -= UnityEngine.Random.Range(0, 5);
					this.scanner.oxygen -= UnityEngine.Random.Range(0, 5);
				}
				if (this.fan.activeSelf)
				{
					this.oxygen -= UnityEngine.Random.Range(0, 2);
					this.scanner.oxygen -= UnityEngine.Random.Range(0, 2);
				}
				if (this.day == 1 && this.scanner.oxygen <= 20 && this.scanner.oxygen > -5 && !this.oxygenPlus)
				{
					this.Log("OxygenLog");
				}
				// Nothing here resets oxygen. DamageType only subtracts oxygen above 20, so once
				// oxygen is below -10 this deals damage again every second until oxygen is
				// refilled.
				if (this.oxygen < -10)
				{
					GameOverManager.deathMessage = "NoOxygen";
					this.DamageType(2);
				}
				this.lastAnnounce = num;
			}
			if (!this.noTimer)
			{
				this.TimeText.text = string.Format("{0:00}:{1:00}:{2:00}", this.Hour, this.Minute, this.Second);
			}
		}
		// The point label is redrawn only when point differs from the cached curPoint; with an
		// infinite goal it shows "??" as the maximum.
		if (this.curPoint != this.point)
		{
			TMP_Text tmp_Text = this.pointText;
			int num2;
			this.curPoint = (num2 = this.point);
			tmp_Text.text = num2.ToString() + " / " + (this.infinityPoint ? "??" : this.pointMax.ToString());
		}
		// Reaching the goal wins once. gameWin keeps this from firing again, and the day-9 ending
		// suppresses it.
		if (this.point >= this.pointMax && !GameOverManager.Inst.gameWin && !this.ending)
		{
			GameOverManager.Inst.GameWin();
		}
		// Re-enables the bar slots for the current HP. PlusHP only ever hides slots, so healing
		// depends on this to bring them back.
		if (this.HP >= 3f)
		{
			this.HPBar[0].SetActive(true);
			this.HPBar[1].SetActive(true);
			this.HPBar[2].SetActive(true);
		}
		else if (this.HP == 2f)
		{
			this.HPBar[1].SetActive(true);
			this.HPBar[2].SetActive(true);
		}
		else if (this.HP == 1f)
		{
			this.HPBar[2].SetActive(true);
		}
		if (this.showUIAnim)
		{
			// UICount is set to 4.4 by PlusHP and counts down in seconds. At zero the HP bar
			// animation object is hidden again.
			if (this.UICount > 0f)
			{
				this.UICount -= 1f * Time.deltaTime;
			}
			else if (this.UICount <= 0f)
			{
				this.HPBarAnim.gameObject.SetActive(this.showUIAnim = (this.HPBarAnim.enabled = false));
			}
		}
		// Drifts the in-game HUD up to 5 units toward the side the mouse points at, in camera
		// mouse coordinates beyond ±2, and back to centre inside that band.
		if (this.rectPos.gameObject.activeSelf)
		{
			if (CameraManager.Inst.mouse.x <= 2f && CameraManager.Inst.mouse.x >= -2f)
			{
				this.rectPos.localPosition = new Vector3(Mathf.Lerp(this.rectPos.localPosition.x, 0f, 1.5f * Time.deltaTime), this.rectPos.localPosition.y, this.rectPos.localPosition.z);
			}
			else if (CameraManager.Inst.mouse.x > 2f)
			{
				this.rectPos.localPosition = new Vector3(Mathf.Lerp(this.rectPos.localPosition.x, 5f, 1.5f * Time.deltaTime), this.rectPos.localPosition.y, this.rectPos.localPosition.z);
			}
			else if (CameraManager.Inst.mouse.x < -2f)
			{
				this.rectPos.localPosition = new Vector3(Mathf.Lerp(this.rectPos.localPosition.x, -5f, 1.5f * Time.deltaTime), this.rectPos.localPosition.y, this.rectPos.localPosition.z);
			}
			if (CameraManager.Inst.mouse.y <= 2f && CameraManager.Inst.mouse.y >= -2f)
			{
				this.rectPos.localPosition = new Vector3(this.rectPos.localPosition.x, Mathf.Lerp(this.rectPos.localPosition.y, 0f, 1.5f * Time.deltaTime), this.rectPos.localPosition.z);
				// These returns only skip the rest of this final block, since nothing follows it
				// in the method.
				return;
			}
			if (CameraManager.Inst.mouse.y > 2f)
			{
				this.rectPos.localPosition = new Vector3(this.rectPos.localPosition.x, Mathf.Lerp(this.rectPos.localPosition.y, 5f, 1.5f * Time.deltaTime), this.rectPos.localPosition.z);
				return;
			}
			if (CameraManager.Inst.mouse.y < -2f)
			{
				this.rectPos.localPosition = new Vector3(this.rectPos.localPosition.x, Mathf.Lerp(this.rectPos.localPosition.y, -5f, 1.5f * Time.deltaTime), this.rectPos.localPosition.z);
			}
		}
	}

	private void Update()
	{
		// Oxygen can go below zero (down to -10 and past it before damage), so the label clamps
		// negatives to 0%.
		if (this.oxygen <= 0)
		{
			this.oxygenText.text = "0%";
		}
		else
		{
			this.oxygenText.text = this.oxygen.ToString() + "%";
		}
		// Refill countdown: while oxygenPlus is set, oxygenSecond runs down from 5. At zero,
		// refilID picks the effect: 0 refills the player's (refilPlayer 0) or the scanner's
		// oxygen, and 1 adds one HP. The timer then resets and the gauge hides.
		if (GameManager.startGame && this.oxygenPlus)
		{
			this.refilOxygenGageText.text = this.oxygenSecond.ToString("F2") + "s";
			this.oxygenSecond -= 1f * Time.deltaTime;
			if (this.oxygenSecond <= 0f)
			{
				if (this.refilID == 0)
				{
					if (this.refilPlayer == 0)
					{
						this.oxygen = 100;
					}
					else
					{
						this.scanner.oxygen = this.scanner.oxygenMax;
					}
				}
				else if (this.refilID == 1)
				{
					this.HP += 1f;
					// PlusHP clamps the healed HP to HPMax and restarts the HP bar display.
					this.PlusHP();
				}
				this.oxygenSecond = 5f;
				this.refilOxygenGage.SetActive(this.oxygenPlus = false);
			}
		}
		if (Input.GetKeyDown(KeyCode.Tab) && !MainManuManager.Manu && !this.ending)
		{
			GameManager.manual.AllTab();
		}
		if (Input.GetKeyDown(KeyCode.R) && GameManager.startGame)
		{
			MainManuManager.Inst.GameRetry();
		}
		// Middle click only refreshes the HUD; PlusHP does not add HP by itself.
		if (Input.GetMouseButtonDown(2) && this.HP > 0f && !this.ending)
		{
			this.PlusHP();
		}
		if (!this.lobbyUI.activeSelf)
		{
			// The flashlight eases toward the world-space mouse position at 20 times delta time
			// per frame, so it trails slightly behind the cursor.
			this.mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			this.flashlight.position = new Vector3(Mathf.Lerp(this.flashlight.position.x, this.mousePos.x, 20f * Time.deltaTime), Mathf.Lerp(this.flashlight.position.y, this.mousePos.y, 20f * Time.deltaTime), this.flashlight.position.z);
		}
		// dayText2 fades out through its colour alpha; once it is fully transparent the object is
		// turned off.
		if (this.dayText2.color.a <= 0f && this.dayText2.gameObject.activeSelf)
		{
			this.dayText2.gameObject.SetActive(false);
		}
		// From day 4 the fan and gas turn on at half the goal: with pointMax 25, point 13
		// qualifies because 13 >= 12.5. The active fan then adds extra oxygen drain in
		// FixedUpdate.
		if (!this.fan.activeSelf && (float)this.point >= (float)this.pointMax * 0.5f && this.day >= 4)
		{
			this.fan.SetActive(true);
			this.gas.SetActive(true);
		}
		// In the endless post-game (day 7+, bossID -2, not looping), the goal moves away one point
		// before it is reached. With point 29 and pointMax 30 it becomes 40, so FixedUpdate never
		// sees a win.
		if (this.point == this.pointMax - 1 && this.day > 6 && !this.looping && this.bossUnit.bossID == -2)
		{
			this.pointMax += 10;
		}
		// Day 9 ending, one point short of the goal: it locks all three doors with only the first
		// one shut, plays the radio ending dialogue and stops unit creation. ending is set last,
		// so this runs only once.
		if (this.point == this.pointMax - 1 && RadiosManager.Inst.enabled && this.day == 9 && !this.ending)
		{
			this.InGameUI.SetActive(false);
			LVManager.Inst.doorsPos[0].door.Door(true);
			LVManager.Inst.doorsPos[1].door.Door(false);
			LVManager.Inst.doorsPos[2].door.Door(false);
			LVManager.Inst.doorsPos[0].door.doorNoOpen = (LVManager.Inst.doorsPos[1].door.doorNoOpen = (LVManager.Inst.doorsPos[2].door.doorNoOpen = true));
			RadiosManager.Inst.enabled = (RadiosManager.Inst.ending = true);
			RadiosManager.Inst.countMax = 19;
			RadiosManager.Inst.count = 1;
			RadiosManager.Inst.SeeDialogue();
			LVManager.Inst.creation = (RouletteManager.Inst.creation = false);
			foreach (GameObject gameObject in this.posters)
			{
				if (gameObject.activeSelf)
				{
					gameObject.SetActive(false);
				}
			}
			if (this.units != null)
			{
				this.units.SetActive(false);
			}
			this.ending = true;
		}
		// A right click during the day-9 ending takes the last point. point then equals pointMax,
		// but ending stays set, so FixedUpdate does not call GameWin. The point == pointMax - 1
		// test stops a second click from acting.
		if (Input.GetMouseButtonDown(1) && this.point == this.pointMax - 1 && RadiosManager.Inst.enabled && this.day == 9 && this.ending)
		{
			this.InGameUI.SetActive(false);
			this.manualBTN.SetActive(false);
			this.eyeBTN.SetActive(false);
			RouletteManager.Inst.poster.Play();
			LVManager.Inst.doorsPos[1].door.Door(false);
			LVManager.Inst.doorsPos[2].door.Door(false);
			LVManager.Inst.doorsPos[0].door.doorNoOpen = (LVManager.Inst.doorsPos[1].door.doorNoOpen = (LVManager.Inst.doorsPos[2].door.doorNoOpen = true));
			this.point++;
			RadiosManager.Inst.enabled = true;
			RadiosManager.Inst.count = 6;
			RadiosManager.Inst.SeeDialogue();
			LVManager.Inst.creation = (RouletteManager.Inst.creation = false);
		}
	}

	/// <summary>
	/// Turns the open-ended goal into the current score. Point then equals pointMax, so the next
	/// FixedUpdate calls GameWin unless the ending is running.
	/// </summary>
	public void THE_UNENDING()
	{
		this.pointMax = this.point;
		this.infinityPoint = false;
	}

	/// <summary>
	/// Starts the chosen day: loads saved data, sets the day's goal (5, 10, 15, 20, 25, 30; 30 or
	/// 999 from day 7) and unit set, then starts a boss or the environment. Story days (0, 1, 6)
	/// leave doors closed and the camera animated for the radio dialogue. Other days start the
	/// timer and unit creation at once.
	/// </summary>
	public void StartDoor()
	{
		MainManuManager.Inst.Load();
		this.oxygenNameText.text = MainManuManager.Inst.statData._Name;
		this.fade.fadeIn.gameObject.SetActive(true);
		this._RaderUI.SetActive(false);
		// Random.Range(0, 1001) gives 0 to 1000, so this fires on 2 of 1001 values, about 0.2%.
		if (UnityEngine.Random.Range(0, 1001) <= 1)
		{
			this.easterEgg.SetActive(true);
		}
		this.dayText2.text = this.dayText.text;
		if (this.day <= 0)
		{
			// Training reuses door entries: slots 3 and 4 point at the same entries as slots 2 and
			// 1.
			LVManager.Inst.doorsPos[3] = LVManager.Inst.doorsPos[2];
			LVManager.Inst.doorsPos[4] = LVManager.Inst.doorsPos[1];
			RadiosManager.Inst.SeeDialogue();
			RadiosManager.Inst.story = true;
			// Training starts the timer and rewards immediately, but with unit creation off, while
			// the story dialogue runs.
			GameManager.startGame = true;
			ProposalManager.Inst.StartGameReward();
			this.StartSec = Time.time;
			LVManager inst = LVManager.Inst;
			RouletteManager.Inst.creation = false;
			inst.creation = false;
			this.noStory = false;
			LVManager.Inst.units = LVManager.Inst.unitsData[0];
			this.pointMax = 5;
		}
		else if (this.day == 1)
		{
			RadiosManager.Inst.SeeDialogue();
			RadiosManager.Inst.story = true;
			this.noStory = false;
			LVManager.Inst.units = LVManager.Inst.unitsData[1];
			this.pointMax = 10;
		}
		else if (this.day == 2)
		{
			this.noStory = true;
			LVManager.Inst.units = LVManager.Inst.unitsData[2];
			this.pointMax = 15;
		}
		else if (this.day == 3)
		{
			this.noStory = true;
			LVManager.Inst.units = LVManager.Inst.unitsData[3];
			this.pointMax = 20;
		}
		else if (this.day == 4)
		{
			this.noStory = true;
			LVManager.Inst.units = LVManager.Inst.unitsData[4];
			this.pointMax = 25;
		}
		else if (this.day == 5)
		{
			this.noStory = true;
			LVManager.Inst.units = LVManager.Inst.unitsData[5];
			this.pointMax = 30;
		}
		else if (this.day == 6)
		{
			RadiosManager.Inst.SeeDialogue();
			RadiosManager.Inst.story = true;
			// Day 6 hides the goal ("??") although pointMax stays 30 for the win check.
			this.infinityPoint = true;
			TMP_Text tmp_Text = this.pointText;
			int num;
			this.curPoint = (num = this.point);
			tmp_Text.text = num.ToString() + " / ??";
			this.noStory = false;
			LVManager.Inst.units = LVManager.Inst.unitsData[5];
			this.pointMax = 30;
		}
		else if (this.day >= 7)
		{
			this.unendingBTN.SetActive(false);
			this.pointMax = 30;
			// bossID -2 selects the endless post-game: a 999 goal that Update keeps pushing
			// further, plus the button that calls THE_UNENDING.
			if (this.bossUnit.bossID == -2)
			{
				this.infinityPoint = true;
				this.dayText2.gameObject.SetActive(true);
				LVManager inst2 = LVManager.Inst;
				RouletteManager.Inst.creation = true;
				inst2.creation = true;
				GameManager.startGame = true;
				this.StartSec = Time.time;
				this.unendingBTN.SetActive(true);
				this.pointMax = 999;
			}
			this.noStory = true;
			LVManager.Inst.units = LVManager.Inst.unitsData[6];
		}
		// GameOverManager keeps its own copy of the goal, taken after the day branch has set it.
		GameOverManager.Inst.curPoint = this.pointMax;
		if (this.bossUnit.bossID >= 1)
		{
			this.bossUnit.StartBoss();
		}
		else
		{
			EnvironmentManager.Inst.ShowEnvironment();
		}
		if (this.noStory)
		{
			this.dayText2.gameObject.SetActive(true);
			GameManager.startGame = true;
			LVManager inst3 = LVManager.Inst;
			RouletteManager.Inst.creation = true;
			inst3.creation = true;
			ProposalManager.Inst.StartGameReward();
			this.StartSec = Time.time;
			CameraManager.Inst.noCam = false;
		}
		else
		{
			// Story days block every door until the story hands control back.
			foreach (DoorsPos doorsPos in LVManager.Inst.doorsPos)
			{
				DoorManager door = doorsPos.door;
				bool doorNoOpen = true;
				door.noDoor = true;
				door.doorNoOpen = doorNoOpen;
			}
			CameraManager.Inst.noCam = true;
			CameraManager.Inst.camAnim.enabled = true;
			CameraManager.Inst.cam.transform.position = new Vector3(0f, 0f, CameraManager.Inst.cam.transform.position.z);
			CameraManager.Inst.cam.orthographicSize = 11f;
		}
		if (this.day == 6)
		{
			this.InGameUI.SetActive(false);
		}
		else
		{
			this.InGameUI.SetActive(true);
		}
		this.rectPos = this.InGameUI.GetComponent<RectTransform>();
		this.lobbyUI.SetActive(false);
		GameObject gameObject = this.titleUI.gameObject;
		bool flag = this.titleUI.enabled = false;
		gameObject.SetActive(flag);
		CameraManager.Inst.lobbyMove = false;
		this.Hour = (this.Minute = (this.Second = 0f));
		TMP_Text tmp_Text2 = this.pointText;
		int num2;
		this.point = (this.curPoint = (num2 = 0));
		// This writes the numeric goal even when infinityPoint is set; PlusHP on the next line
		// overwrites it with "??" in that case.
		tmp_Text2.text = num2.ToString() + " / " + this.pointMax.ToString();
		this.PlusHP();
	}

	/// <summary>
	/// Applies one hit. _Type 0 highlights the manual entry for deathMessage, 1 logs "itemATKLog"
	/// and 2 logs deathMessage. Normal mode costs one HP and, after training, 10 to 20 oxygen from
	/// each tank holding more than 20. Hard mode drops HP to 0 and hides every bar. peacefull
	/// changes neither.
	/// </summary>
	public void DamageType(int _Type)
	{
		base.StartCoroutine(CameraManager.Inst.DMGCam());
		GameManager.dmg++;
		if (_Type == 0)
		{
			this.ManualLog();
		}
		else if (_Type == 1)
		{
			this.Log("itemATKLog");
		}
		else if (_Type == 2)
		{
			this.Log(GameOverManager.deathMessage);
		}
		StatisticsManager.Inst.ReTextSet(1);
		if (this.gameModes == GameManager.mode.normal)
		{
			if (this.day > 0)
			{
				if (this.oxygen > 20)
				{
					this.oxygen -= UnityEngine.Random.Range(10, 21);
				}
				if (this.scanner.oxygen > 20 && this.day >= 1)
				{
					this.scanner.oxygen -= UnityEngine.Random.Range(10, 21);
				}
			}
			this.HP -= 1f;
		}
		else if (this.gameModes == GameManager.mode.hard)
		{
			this.HP = 0f;
			this.soulHPBar.SetActive(false);
			this.HPBar[0].SetActive(false);
			this.HPBar[1].SetActive(false);
			this.HPBar[2].SetActive(false);
		}
		// Spawns a red damage overlay, then PlusHP hides the bar slots for the new HP.
		this.CustomAttackType(255f, 0f, 0f);
		this.PlusHP();
	}

	/// <summary>
	/// Brings HP within HPMax only when HPMax is 2 or 1, e.g. HP 3 with HPMax 2 becomes 2. It then
	/// hides the slot matching the current HP, refreshes coin and point text, and restarts the HP
	/// bar animation for 4.4 seconds.
	/// </summary>
	public void PlusHP()
	{
		if (this.HPMax == 2f && this.HP >= 3f)
		{
			this.HP = 2f;
		}
		else if (this.HPMax == 1f && this.HP >= 2f)
		{
			this.HP = 1f;
		}
		if (this.HP == 3f)
		{
			this.soulHPBar.SetActive(false);
		}
		if (this.HP == 2f)
		{
			this.HPBar[0].SetActive(false);
		}
		if (this.HP == 1f)
		{
			this.HPBar[1].SetActive(false);
		}
		if (this.HP == 0f)
		{
			this.HPBar[2].SetActive(false);
		}
		this.coinText.text = "$" + this.coin.ToString();
		if (this.infinityPoint)
		{
			TMP_Text tmp_Text = this.pointText;
			int num;
			this.curPoint = (num = this.point);
			tmp_Text.text = num.ToString() + " / ??";
		}
		else
		{
			TMP_Text tmp_Text2 = this.pointText;
			int num2;
			this.curPoint = (num2 = this.point);
			tmp_Text2.text = num2.ToString() + " / " + this.pointMax.ToString();
		}
		this.HPBarAnim.Rebind();
		this.HPBarAnim.gameObject.SetActive(this.showUIAnim = this.HPBarAnim.enabled = true);
		this.UICount = 4.4f;
	}

	public void CustomAttackType(float R, float G, float D)
	{
		// R, G and D go straight into the overlay colour, with a fixed alpha argument of 177.
		UnityEngine.Object.Instantiate<GameObject>(this.damageFilter).GetComponent<SpriteRenderer>().color = new Color(R, G, D, 177f);
	}

	public void RecoveryType()
	{
		UnityEngine.Object.Instantiate<GameObject>(this.recoveryFilter);
	}

	/// <summary>
	/// Dims the scene light to 0.8 grey twice, with 0.1 seconds per step, and ends at full white.
	/// </summary>
	public IEnumerator LightFlicker()
	{
		CameraManager.Inst.lighter.color = new Color(0.8f, 0.8f, 0.8f);
		yield return this.wait02;
		CameraManager.Inst.lighter.color = new Color(1f, 1f, 1f);
		yield return this.wait02;
		CameraManager.Inst.lighter.color = new Color(0.8f, 0.8f, 0.8f);
		yield return this.wait02;
		CameraManager.Inst.lighter.color = new Color(1f, 1f, 1f);
		yield break;
	}

	/// <summary>
	/// Shows the first image, a blank pause of 0.5 seconds, then the second image. Two random
	/// on/off frames follow, each object rolling 50/50, before everything is hidden. Steps other
	/// than the pause last 0.1 seconds.
	/// </summary>
	public IEnumerator EasterEggFlicker()
	{
		this.easterEggImage.SetActive(true);
		this.easterEggImages[0].SetActive(true);
		this.easterEggImages[1].SetActive(false);
		yield return this.wait02;
		this.easterEggImage.SetActive(false);
		this.easterEggImages[0].SetActive(false);
		this.easterEggImages[1].SetActive(false);
		yield return this.wait05;
		this.easterEggImage.SetActive(true);
		this.easterEggImages[0].SetActive(false);
		this.easterEggImages[1].SetActive(true);
		yield return this.wait02;
		this.easterEggImage.SetActive(UnityEngine.Random.Range(0, 2) == 1);
		this.easterEggImages[0].SetActive(UnityEngine.Random.Range(0, 2) == 1);
		this.easterEggImages[1].SetActive(UnityEngine.Random.Range(0, 2) == 1);
		yield return this.wait02;
		this.easterEggImage.SetActive(UnityEngine.Random.Range(0, 2) == 1);
		this.easterEggImages[0].SetActive(UnityEngine.Random.Range(0, 2) == 1);
		this.easterEggImages[1].SetActive(UnityEngine.Random.Range(0, 2) == 1);
		yield return this.wait02;
		this.easterEggImage.SetActive(false);
		this.easterEggImages[0].SetActive(false);
		this.easterEggImages[1].SetActive(false);
		yield break;
	}

	/// <summary>
	/// Locks the three main doors for 1.5 real-time seconds, which does not depend on
	/// Time.timeScale, then unlocks them.
	/// </summary>
	public IEnumerator StartDoorSet()
	{
		LVManager.Inst.doorsPos[0].door.doorNoOpen = true;
		LVManager.Inst.doorsPos[1].door.doorNoOpen = true;
		LVManager.Inst.doorsPos[2].door.doorNoOpen = true;
		yield return this.wait;
		LVManager.Inst.doorsPos[0].door.doorNoOpen = false;
		LVManager.Inst.doorsPos[1].door.doorNoOpen = false;
		LVManager.Inst.doorsPos[2].door.doorNoOpen = false;
		yield break;
	}

	public void SetLight()
	{
		this.flashlight.gameObject.SetActive(!this.flashlight.gameObject.activeSelf);
	}

	public void ManualLog()
	{
		// The log text is set on the template before cloning, so each clone keeps the message
		// current at that moment.
		GameManager.manual.ManualHilight("Manual-" + GameOverManager.deathMessage);
		this.logBox._LogText.text = GameOverManager.deathMessage;
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.logBox._LogBoxUI);
		// SetParent keeps world position by default, so local position and scale are reset to
		// place the entry at the container's origin.
		gameObject.transform.SetParent(this.logBoxtr);
		gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.SetActive(true);
	}

	public void Log(string logs)
	{
		// Same as ManualLog but uses the second log template and does not highlight the manual.
		this.logBox2._LogText.text = logs;
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.logBox2._LogBoxUI);
		gameObject.transform.SetParent(this.logBoxtr);
		gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.SetActive(true);
	}

	public GameManager.mode gameModes;

	public GameObject units;

	public List<GameObject> posters;

	public GameObject InGameUI;

	public GameObject lobbyUI;

	public GameObject _RaderUI;

	public Animator titleUI;

	public TMP_Text verText;

	public LocalizedText startText;

	public LocalizedText startText2;

	[SerializeField]
	private TMP_Text dayText;

	public TMP_Text dayText2;

	public GameObject[] stars;

	[Header("시간")]
	private int day;

	public float Hour;

	public float Minute;

	public float Second;

	public float StartSec;

	public TMP_Text TimeText;

	/// <summary>
	/// Static so other managers can test whether play has started; Start clears it on each scene
	/// load.
	/// </summary>
	public static bool startGame;

	[Header("체력")]
	public float HP;

	public float HPMax;

	public GameObject[] HPBar;

	public GameObject soulHPBar;

	[SerializeField]
	private Animator HPBarAnim;

	[Header("포스터")]
	public int point;

	public int pointMax;

	private int curPoint;

	public bool infinityPoint;

	[SerializeField]
	private TMP_Text pointText;

	[Header("코인")]
	public int coin;

	[SerializeField]
	private TMP_Text coinText;

	[Header("산소")]
	public int oxygen;

	/// <summary>
	/// Set while a refill is running; Update counts oxygenSecond down only while this and startGame
	/// are both true.
	/// </summary>
	public bool oxygenPlus;

	[SerializeField]
	private TMP_Text oxygenNameText;

	[SerializeField]
	private TMP_Text oxygenText;

	[Header("산소통 리필")]
	public int refilID;

	public TMP_Text refilOxygenNameText;

	public LocalizedText refilText;

	[SerializeField]
	private TMP_Text refilOxygenGageText;

	public GameObject refilOxygenGage;

	/// <summary>
	/// Seconds left on the current refill, reset to 5 after each one completes.
	/// </summary>
	public float oxygenSecond;

	public int refilPlayer;

	private bool showUIAnim;

	/// <summary>
	/// Seconds left before the HP bar animation is hidden; PlusHP sets it to 4.4.
	/// </summary>
	private float UICount;

	[Header("스토리")]
	public GameObject tranningGuideT;

	public GameObject unendingBTN;

	[Header("기타")]
	public static int dmg;

	public static int creationUnit;

	[SerializeField]
	private GameObject damageFilter;

	[SerializeField]
	private GameObject recoveryFilter;

	public FadeActivate fade;

	public AudioSource healBoxAudio;

	public GameObject manualUI;

	public static ManualManager manual;

	public GameObject newManual;

	public GameObject fan;

	public GameObject gas;

	public ScannerManager scanner;

	public Transform flashlight;

	public GameObject bgLight;

	private Vector2 mousePos;

	[SerializeField]
	private AudioSource newWave;

	[SerializeField]
	private AudioSource elevat;

	[SerializeField]
	private AudioSource lAsTwAve;

	[SerializeField]
	private AudioSource waterDrop;

	public AudioSource GoAbnormal;

	public static bool endContent;

	public Animator endContentUI;

	public BossUnitManager bossUnit;

	public GameObject IconUIs;

	[SerializeField]
	private GameObject manualBTN;

	[SerializeField]
	private GameObject eyeBTN;

	public GameObject openLight;

	public bool ending;

	public bool looping;

	[SerializeField]
	private GameObject easterEgg;

	public RectTransform rectPos;

	/// <summary>
	/// Last whole second that ran the oxygen drain, so the drain happens once per second.
	/// </summary>
	private int lastAnnounce = -1;

	public bool noStory;

	public bool noTimer;

	[SerializeField]
	private GameObject easterEggImage;

	[SerializeField]
	private GameObject[] easterEggImages;

	/// <summary>
	/// Cached waits avoid allocating a new yield object on each coroutine step; wait02 is 0.1
	/// seconds.
	/// </summary>
	private WaitForSeconds wait02 = new WaitForSeconds(0.1f);

	private WaitForSeconds wait05 = new WaitForSeconds(0.5f);

	private WaitForSecondsRealtime wait = new WaitForSecondsRealtime(1.5f);

	[SerializeField]
	private LogBox logBox;

	[SerializeField]
	private LogBox logBox2;

	public RectTransform logBoxtr;

	/// <summary>
	/// normal costs one HP per hit, hard empties HP at once, and peacefull takes no HP in
	/// DamageType.
	/// </summary>
	public enum mode
	{
		normal,
		hard,
		peacefull
	}
}
