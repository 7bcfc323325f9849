/*
 * Runs the wheel's spin economy as a singleton. Awake publishes Instance, builds the weighted
 * reward selector, restores spin flags from PlayerPrefs and sets up two TimeManager entries: one
 * for the periodic free spin and one for the daily reset of the free-spin count. onTimeFinish, the
 * ITimeRegister callback, grants or resets free spins. UseSpin consumes a hard or free spin, picks
 * a reward and starts the wheel tween, and GiveReward later pays that reward once. A coroutine
 * pushes the remaining wait as a time string to NextFreeSpin subscribers every second.
 */
using System;
using System.Collections;
using System.Linq;
using FluxCore;
using FluxCore.Adaptors;
using UnityEngine;

namespace MiniGames.WheelOfFortune {
	public class WheelOfFortuneController : MonoBehaviour, ITimeRegister {
		private const string DailySpinKey = "DailyFreeSpin";
		private const string FreeSpinKey = "FreeSpinPeriod";

		private Constants _constants;
		private IWheelOfFortuneGateway _gateway;
		/// <summary>
		/// Free spins granted in the current daily period, persisted under prefGivenFreeSpin and
		/// capped by maxFreeSpin.
		/// </summary>
		private int givenFreeSpin;
		private DateTime nextFreeSpin, nextFreeSpinReset;
		/// <summary>
		/// True once the last selected reward has been paid. SelectReward clears it, so GiveReward
		/// pays at most once per spin.
		/// </summary>
		private bool _rewardGiven;
		private RandomRewardSelector<SpinType> _rewardSelector;
		private ISettingGroup _settings;

		public event Action<string> NextFreeSpin;

		#region properties
		/// <summary>
		/// These static accessors read through Instance, so they need Awake to have set it.
		/// </summary>
		public static Constants constants
		{
			get
			{
				if (Instance._constants == null)
				{
					Instance._constants = Instance.GetComponent<Constants>();
				}
				return Instance._constants;
			}
		}

		public static IWheelOfFortuneGateway gateway
		{
			get
			{
				if (Instance._gateway == null)
				{
					Instance._gateway = Instance.GetComponent<IWheelOfFortuneGateway>();
				}
				return Instance._gateway;
			}
		}

		public static WheelOfFortuneController Instance { get; private set; }

		/// <summary>
		/// Loaded lazily through the gateway; if LoadSettings returns null, loading is tried again
		/// on the next access.
		/// </summary>
		public static ISettingGroup settings
		{
			get
			{
				if (Instance._settings == null)
				{
					Instance.ReloadSettings();
				}
				return Instance._settings;
			}
		}

		public bool canSpin { get; private set; }
		public bool haveHardSpin { get; private set; }
		public bool isReady { get; private set; }
		#endregion


		#region MonoBehaviour
		private void Awake() {
			isReady = false;
			name = "SpinPopUp";
			// Instance must be set before anything below reads settings or gateway.
			Instance = this;

			// No reward is pending yet, so GiveReward does nothing until a spin selects one.
			_rewardGiven = true;

			_rewardSelector = new RandomRewardSelector<SpinType>(
				settings.active.spinRewards.ConvertAll(r => (IWeightedReward<SpinType>) r).ToList()
			);

			// The flags are read first because CheckExistingObjects decides from canSpin whether
			// to grant a free spin.
			ReadPlayerPref();
			CheckExistingObjects();

			// If a free-spin entry is already active, the next free spin is its begin date plus
			// freeSpinPeriod.
			if (SingletonComponent<TimeManager>.Instance.activeEntryLogExists(gameObject, FreeSpinKey)) {
				var freeSpinEntry = SingletonComponent<TimeManager>.Instance.updateAndReboundTimeEntry(gameObject, FreeSpinKey, settings.active.freeSpinPeriod, false);
				nextFreeSpin = freeSpinEntry.beginDate.AddSeconds(settings.active.freeSpinPeriod);
			}

			StartCoroutine(SpinTimer());

			// The daily reset time is the daily entry's begin date plus maxFreeSpinPeriod;
			// CheckExistingObjects set that entry up just above.
			nextFreeSpinReset = SingletonComponent<TimeManager>.Instance.getActiveEntry(gameObject, DailySpinKey).beginDate.AddSeconds(settings.active.maxFreeSpinPeriod);
			gateway.SettingChange += OnSettingChange;

			isReady = true;
		}

		/// <summary>
		/// Rebuilds the selector so its weights and indexes match the new active reward list.
		/// </summary>
		private void OnSettingChange() {
			_rewardSelector = new RandomRewardSelector<SpinType>(
				settings.active.spinRewards.ConvertAll(r => (IWeightedReward<SpinType>) r).ToList()
				);
		}

		protected void OnDestroy() {
			if (SingletonComponent<TimeManager>.IsManagerActive()) {
				var e = SingletonComponent<TimeManager>.Instance.getActiveEntry(gameObject, DailySpinKey);
				if (e != null) {
					SingletonComponent<TimeManager>.Instance.unboundAndFreezeTimeEntry(e);
				}

				e = SingletonComponent<TimeManager>.Instance.getActiveEntry(gameObject, FreeSpinKey);
				if (e != null) {
					SingletonComponent<TimeManager>.Instance.unboundAndFreezeTimeEntry(e);
				}
			}
			// Unsubscribes before Instance is cleared, because the gateway accessor reads through
			// Instance.
			gateway.SettingChange -= OnSettingChange;
			Instance = null;
		}
		#endregion

		#region Functions
		/// <summary>
		/// Does nothing without enough currency. A bought spin sets both flags, so GetSpinType
		/// reports Hard. If a free-spin timer is running, it is deleted and listeners are told zero
		/// time remains.
		/// </summary>
		public void BuySpin() {
			if (!gateway.CheckCurrency(settings.active.spinPrice))
			{
				return;
			}

			WritePlayerPref(Constants.prefCanSpin, 1);
			WritePlayerPref(Constants.prefHaveHardSpin, 1);
			gateway.UseCurreny(settings.active.spinPrice);
			LogManager logManager = SingletonComponent<LogManager>.Instance;
			logManager.logAction(1106015, 0, null, null, 0, string.Empty, LogPriority.NORMAL);

			if (!SingletonComponent<TimeManager>.Instance.activeEntryLogExists(gameObject, FreeSpinKey)) return;

			SingletonComponent<TimeManager>.Instance.deleteTimeEntry(gameObject, FreeSpinKey, true);
			nextFreeSpin = Timestamp.GetServerDateTime();

			if (NextFreeSpin != null)
				NextFreeSpin(new TimeSpan(0).ToString().Split('.')[0]);
		}

		/// <summary>
		/// Grants a spin only below the cap and only when none is held, so spins never stack, and
		/// each grant counts toward maxFreeSpin.
		/// </summary>
		public void FreeSpinIncrease() {
			if (givenFreeSpin >= settings.active.maxFreeSpin)
				return;

			if (!canSpin) {
				WritePlayerPref(Constants.prefCanSpin, 1);
				WritePlayerPref(Constants.prefGivenFreeSpin, givenFreeSpin + 1);
			}
		}

		/// <summary>
		/// Zeroes the daily count, then tries to grant a spin at once.
		/// </summary>
		public void FreeSpinReset() {
			WritePlayerPref(Constants.prefGivenFreeSpin, 0);
			FreeSpinIncrease();
		}

		/// <summary>
		/// A bought spin takes precedence over a free one.
		/// </summary>
		public SpinType GetSpinType() {
			if (!canSpin)
				return SpinType.None;

			if (haveHardSpin)
				return SpinType.Hard;
			return SpinType.Free;
		}


		public void GiveReward() {
			if (!_rewardGiven) {
				_rewardGiven = true;
				// Pays the entry at the index the selector last picked from the active reward
				// list.
				gateway.GiveReward(settings.active.spinRewards[_rewardSelector.lastSelected].reward);
				LogManager logManager = SingletonComponent<LogManager>.Instance;
				logManager.logAction(1106020, 0, null, null, 0, string.Empty, LogPriority.NORMAL);
			}
		}

		public bool ReloadSettings() {
			Instance._settings = gateway.LoadSettings();
			return Instance._settings != null;
		}


	/// <summary>
	/// Restarts the free-spin countdown unless the daily cap is reached, then recomputes
	/// nextFreeSpin from the entry's begin date.
	/// </summary>
	public void StartFreeTimer() {
		if(givenFreeSpin >= settings.active.maxFreeSpin)
			return;
		SingletonComponent<TimeManager>.Instance.updateAndReboundTimeEntry(gameObject, FreeSpinKey, settings.active.freeSpinPeriod,false);
		var e = SingletonComponent<TimeManager>.Instance.getActiveEntry(gameObject, FreeSpinKey);
		if(e != null){
			nextFreeSpin = e.beginDate.AddSeconds(settings.active.freeSpinPeriod);
		}
	}

	/// <summary>
	/// Returns false with no side effects when no spin is held. Otherwise the reward is selected
	/// and the wheel told where to stop before the flags are cleared; a hard spin clears
	/// haveHardSpin, and canSpin is cleared in either case.
	/// </summary>
	public bool UseSpin() {

			var type = GetSpinType();
			if (type == SpinType.None) return false;

			SelectReward(type);
			var reward = settings.active.spinRewards[_rewardSelector.lastSelected];
			constants.wheel.StartRotation(_rewardSelector.lastSelected, reward.atlasName, reward.spriteName);

			if (type == SpinType.Hard)
				WritePlayerPref(Constants.prefHaveHardSpin, 0);
			WritePlayerPref(Constants.prefCanSpin, 0);

			LogManager logManager = SingletonComponent<LogManager>.Instance;
			logManager.logAction(type == SpinType.Hard ? 1106011 : 1106010, 0, null, null, 0, string.Empty, LogPriority.NORMAL);

			return true;
		}

		private void ReadPlayerPref() {
			canSpin = PlayerPrefs.GetInt(Constants.prefCanSpin, 0) != 0;
			haveHardSpin = PlayerPrefs.GetInt(Constants.prefHaveHardSpin, 0) != 0;
			givenFreeSpin = PlayerPrefs.GetInt(Constants.prefGivenFreeSpin, 0);
		}

		/// <summary>
		/// Marks a payout as pending before picking, so GiveReward will pay this result.
		/// </summary>
		private int SelectReward(SpinType type)
		{
			_rewardGiven = false;
			return _rewardSelector.selectReward(type);
		}

		/// <summary>
		/// Below the cap it counts down to nextFreeSpin, and at the cap with no spin held it counts
		/// down to the daily reset; otherwise it reports zero. Negative spans are clamped to zero,
		/// and the string is cut at its first '.'.
		/// </summary>
		private IEnumerator SpinTimer() {
			while (true) {
				TimeSpan timeLeft = TimeSpan.Zero;
				if (givenFreeSpin < settings.active.maxFreeSpin) {
					timeLeft = nextFreeSpin.Subtract(Timestamp.GetServerDateTime());
				}
				else if (!canSpin) {
					timeLeft = nextFreeSpinReset.Subtract(Timestamp.GetServerDateTime());
				}

				if (timeLeft.Ticks < 0)
					timeLeft = TimeSpan.Zero;

				if (NextFreeSpin != null)
					NextFreeSpin(timeLeft.ToString().Split('.')[0]);

				yield return new WaitForSeconds(1);
			}
		}

		/// <summary>
		/// Keeps canSpin, haveHardSpin and givenFreeSpin in step with the stored values, so changes
		/// to these keys should go through here.
		/// </summary>
		private void WritePlayerPref(string key, int value) {
			if (key == Constants.prefCanSpin) {
				canSpin = value != 0;
			}
			else if (key == Constants.prefHaveHardSpin) {
				haveHardSpin = value != 0;
			}
			else if (key == Constants.prefGivenFreeSpin) {
				givenFreeSpin = value;
			}
			PlayerPrefs.SetInt(key, value);
		}

		/// <summary>
		/// A finished free-spin timer grants a spin; a finished daily timer resets the count and
		/// moves nextFreeSpinReset forward.
		/// </summary>
		public void onTimeFinish(string clientObjectKey, int callTimes = 1) {
			if(clientObjectKey == FreeSpinKey){
				FreeSpinIncrease();
			}else if(clientObjectKey == DailySpinKey){
				FreeSpinReset();
				nextFreeSpinReset = SingletonComponent<TimeManager>.Instance.getActiveEntry(gameObject, DailySpinKey).beginDate.AddSeconds(settings.active.maxFreeSpinPeriod);
			}
		}
		#endregion

		#region Helpers

		/// <summary>
		/// With no spin held and no free-spin timer running, a spin is granted at once. The daily
		/// entry is then set up with maxFreeSpinPeriod.
		/// </summary>
		protected void CheckExistingObjects() {
			if (!canSpin && !SingletonComponent<TimeManager>.Instance.activeEntryLogExists(gameObject, FreeSpinKey)) {
				FreeSpinIncrease();
			}
			SingletonComponent<TimeManager>.Instance.updateAndReboundTimeEntry(gameObject, DailySpinKey, settings.active.maxFreeSpinPeriod, true);
		}
		#endregion
	}
}
