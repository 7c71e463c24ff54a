/*
 * Builds the current week's daily reward schedule from reward entries and tracks claimed days and
 * collected keys in prefs. After seven claims it unlocks a weekly big prize that opens a day
 * later. SetDailyRewards runs once, on the first connection, with the server date in local time.
 * Claims go through GetReward, which handles a pending big prize first and then the daily reward;
 * a daily claim adds a key, and after its animation TryUnlockBigPrize checks for seven keys.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace DailyReward {
	public class DailyRewardController_CS : MonoBehaviour {
        [SerializeField] TextAsset _dailyRewardJson;
        [SerializeField] DR_GUIController_CS _drGuiController;

        private DR_Data _data;
        private DateTime _today;
        /// <summary>
        /// Counts daily rewards claimed this week; the big prize unlocks at exactly 7.
        /// </summary>
        private int _unlockedKeys;

        private bool _rewardsInitialized = false;

		/// <summary>
		/// Indexed by month number 1 to 12, so index 0 is never used; each dictionary maps day of
		/// month to that day's reward.
		/// </summary>
		private Dictionary<int, DR_Item>[] _monthsItems = new Dictionary<int, DR_Item>[13];
		/// <summary>
		/// Keyed by week of year.
		/// </summary>
		private Dictionary<int, DR_Item> _bigRewards = new Dictionary<int, DR_Item>();

		private bool _needTakeReward = false;
		private bool _needTakeBigPrize = false;

		private DateTime _lastDailyRewardTaken;
		private DR_Week _weekRewards;
		private bool _noRewards = true;

        /// <summary>
        /// Indexed by MyDayofWeek, so index 0 is the first day of the week.
        /// </summary>
        [System.NonSerialized] public DailyRewardTaken[] daysState = new DailyRewardTaken[8];

		private DateTime _bigPriceOpenTime = DateTime.MinValue;
		/// <summary>
		/// -1 means no big prize is waiting to be opened.
		/// </summary>
		private int _bigPriceToOpen = -1;

		private DateTime _pauseTime = DateTime.MaxValue;

		public DateTime Today { get { return _today; } }
		public int UnlockedKeys { get { return _unlockedKeys; } }
		public int BigPrizeToOpen { get { return _bigPriceToOpen; } }
		public DateTime BigPrizeOpenTime { get { return _bigPriceOpenTime; } }
		private GetServerDate_CS ServerDate { get { return GameController_CS.Instance.serverDate; } }
		
		public bool Initialized { get { return _rewardsInitialized; } }
		public bool NoRewardsToShow { get { return _noRewards; } }
		public bool NeedShowDRPanel { get { return _needTakeReward || _needTakeBigPrize; } }
		private Calendar Calendar { get { return ExtensionMethods_CS.calendar; } }

		private void Awake() {
            GameObject.DestroyImmediate(gameObject);
		}

		/// <summary>
		/// Only the first successful connection builds the rewards; losing the connection only
		/// hides the GUI.
		/// </summary>
		private void OnConnection(bool connected) {
			if(connected) {
				if(!_rewardsInitialized) {
					_today = GameController_CS.Instance.serverDate.TodayUTC.ToLocalTime();
					SetDailyRewards(Today);
				}
			} else {
                DactivateDealiyRewards();
			}
		}
        
		private void SetDailyRewards(DateTime today) {
			if(!_rewardsInitialized) {
				// Set before any work, so a later call returns at once even when setup ends early
				// because rewards are missing.
				_rewardsInitialized = true;
				_unlockedKeys = MyPlayerPrefs_CS.GetInt("UnlockedKeys");

				// Both keys are needed to restore a pending big prize. A time that does not parse
				// becomes MinValue, which later counts as already past, so the prize is ready at
				// once.
				if(MyPlayerPrefs_CS.HasKey("BigPriceToOpen") && MyPlayerPrefs_CS.HasKey("BigPriceOpenTime")) {
					_bigPriceToOpen = MyPlayerPrefs_CS.GetInt("BigPriceToOpen");
					string time = MyPlayerPrefs_CS.GetString("BigPriceOpenTime");
					if(!DateTime.TryParse(time, out _bigPriceOpenTime)) {
						_bigPriceOpenTime = DateTime.MinValue;
					}
				} else {
					_bigPriceToOpen = -1;
					_bigPriceOpenTime = DateTime.MinValue;
				}

				foreach(var item in _data.dailyRewards) {                    
					if(item.bigPrize == false) {
                        // When two entries share a date or a week, the first one read is kept.
                        if(!_monthsItems[item.month].ContainsKey(item.day))
                            _monthsItems[item.month].Add(item.day, item);
					} else {
                        // Big prizes are keyed by week of the current year, so one dated in
                        // another year still maps onto this year's calendar; February 29 falls on
                        // the 28th outside leap years.
                        int week = new DateTime(today.Year, item.month, Math.Min(item.day, DateTime.DaysInMonth(today.Year, item.month))).GetWeekOfYear();
                        if(!_bigRewards.ContainsKey(week))
						    _bigRewards.Add(week, item);
					}
				}

				// Moves back to the first day of this week, so day index 0 of _weekRewards lines
				// up with daysState index 0.
				DateTime startOfWeek = today.AddDays(-today.MyDayofWeek());

                _noRewards = false;
                _weekRewards = new DR_Week();
				_weekRewards.days = new DR_Item[7];
				_weekRewards.weekOfYear = Today.GetWeekOfYear();

				for(int i=0; i<7; i++) { //aggiunte le ricompense giornaliere al sitema
					// All seven days need an entry; one gap marks the week as having no rewards.
					if(_monthsItems[Calendar.GetMonth(startOfWeek)].ContainsKey(Calendar.GetDayOfMonth(startOfWeek)))
						_weekRewards.days[i] = _monthsItems[Calendar.GetMonth(startOfWeek)][Calendar.GetDayOfMonth(startOfWeek)];
                    else {
                        _noRewards = true;
                        break;
                    }

					startOfWeek = startOfWeek.AddDays(1);
				}
            
				if(_bigRewards.ContainsKey(_weekRewards.weekOfYear)) { //aggiunta la ricompensa grande al sistema
					_weekRewards.bigPrize = _bigRewards[_weekRewards.weekOfYear];
                } else {
                    _noRewards = true;
                }

                // With no full week or no big prize, the GUI is disabled and setup stops before
                // saved claims are read.
                if(_noRewards) {
                    _drGuiController.Disable();
                    _noRewards = true;
                    return;
                }

				string lastDailyRewardTaken = MyPlayerPrefs_CS.GetString("LastDailyReward");
				if(!DateTime.TryParse(lastDailyRewardTaken, out _lastDailyRewardTaken)) {
					_lastDailyRewardTaken = DateTime.MinValue;
				}				
                
				// A last claim in another week, or no parsable claim, clears keys and day states,
				// so progress never carries over between weeks.
				if(_lastDailyRewardTaken.GetWeekOfYear() != Today.GetWeekOfYear()) {
					ResetDR_Data();
				}

				// Days before today that were never claimed become Video and are saved that way;
				// today keeps its stored state. Example: today is index 3 and day 1 is NotTaken,
				// so day 1 becomes Video.
				for(int i=0; i<=Today.MyDayofWeek(); i++) { //inizializza la ricompensa giornaliera rispetto i dati salvati
					daysState[i] = (DailyRewardTaken) MyPlayerPrefs_CS.GetInt("TakenReward"+i);
					if(i != Today.MyDayofWeek() && daysState[i] == DailyRewardTaken.NotTaken) {
						daysState[i] = DailyRewardTaken.Video;
						MyPlayerPrefs_CS.SetInt("TakenReward"+i, (int) DailyRewardTaken.Video);
					}                    
				}
                _drGuiController.Set(_weekRewards);


				// The prize is due once its open time is earlier than Today.
				if(_bigPriceToOpen != -1)
					if(_bigPriceOpenTime - Today < TimeSpan.Zero)
						_needTakeBigPrize = true;

				// Today's reward is due once today is a later date than the last claim, in any year.
				if(Today.Date > _lastDailyRewardTaken.Date)
					_needTakeReward = true;
                
                if(_needTakeReward || _needTakeBigPrize)
                    StartMenuManager_CS.Instance.ShowDailyReward(true);
			}
		}

		public void DactivateDealiyRewards() {
			_drGuiController.Disable();		
		}

		private void ResetDR_Data() {
			MyPlayerPrefs_CS.SetInt("UnlockedKeys", 0);
			if(MyPlayerPrefs_CS.HasKey("LastDailyReward"))
				MyPlayerPrefs_CS.DeleteKey("LastDailyReward");
			for(int i=0; i<8; i++) {
				daysState[i] = DailyRewardTaken.NotTaken;
				if(MyPlayerPrefs_CS.HasKey("TakenReward"+i))
					MyPlayerPrefs_CS.DeleteKey("TakenReward"+i);
			}	
			_unlockedKeys = 0;
		}        

        /// <summary>
        /// Passing MinValue to GetReward claims the pending big prize, and GetDailyReward ignores
        /// MinValue, so no daily reward is claimed by mistake.
        /// </summary>
        public void SetNeedTakeBigPrize() {
            _needTakeBigPrize = true;
            if(_drGuiController.IsOpen)
                GetReward(DateTime.MinValue);
            else
                StartMenuManager_CS.Instance.ShowDailyReward(true);
        }

		public void GetReward(DateTime date) {
			if(_needTakeBigPrize)
				GetBigPrice();
			else
				GetDailyReward(date);
		}

		public void GetBigPrice() {
			// Cleared before the animation, so the callback's GetReward goes on to the daily
			// reward when one is due.
			_needTakeBigPrize = false;

			_drGuiController.PlayGetBigPriceAnimation(GetBigPriceByWeek(_bigPriceToOpen), () => {
				if(_needTakeReward)
					GetReward(Today);
				Social_CS.Instance.OpenBigPrice();
			});
		}

		private void GetDailyReward(DateTime date) {
			if(date == DateTime.MinValue)
				return;

			// The day is marked Taken by its weekday index; the last claim date only moves
			// forward.
			_needTakeReward = false;
			MyPlayerPrefs_CS.SetInt("TakenReward"+date.MyDayofWeek(), (int) DailyRewardTaken.Taken);

            if(date.Date > _lastDailyRewardTaken.Date) {
			    _lastDailyRewardTaken = date;
                MyPlayerPrefs_CS.SetString("LastDailyReward", date.ToString());
            }
			
			this._unlockedKeys++;			
			MyPlayerPrefs_CS.SetInt("UnlockedKeys", _unlockedKeys);
			// Looks the reward up by the claimed date's month and day, so that date must be in the
			// current week's schedule.
			DR_Item item = _monthsItems[date.Month][date.Day];
			// Granted before the animation plays; the key check waits for the animation callback.
			ClaimReward(item);

			_drGuiController.PlayGetDailyRewardAnimation(item, () => {
				TryUnlockBigPrize();
			});
		}

        private void TryUnlockBigPrize() {
            // Needs exactly seven keys. The prize is stored under this week's number and opens one
            // day after Today; it is saved as a string that SetDailyRewards reads back with
            // TryParse.
            if(_unlockedKeys == 7) {
				int week = Today.GetWeekOfYear();
                _bigPriceToOpen = week;
                _bigPriceOpenTime = Today.AddDays(1);
                MyPlayerPrefs_CS.SetInt("BigPriceToOpen", week);
                MyPlayerPrefs_CS.SetString("BigPriceOpenTime", _bigPriceOpenTime.ToString());
                _drGuiController.UnlockBigPrize();
            }
        }

		/// <summary>
		/// Dictionary lookup, so a week with no big prize, including -1, throws
		/// KeyNotFoundException.
		/// </summary>
		public DR_Item GetBigPriceByWeek(int week) {
			return _bigRewards[week];
		}

		/// <summary>
		/// Clears the pending prize in memory and prefs and locks it in the GUI before granting the
		/// reward.
		/// </summary>
		public void ClaimBigPrice(DR_Item item, Vector3 position) {
			_bigPriceToOpen = -1;
			_bigPriceOpenTime = DateTime.MinValue;
			MyPlayerPrefs_CS.DeleteKey("BigPriceToOpen");
			MyPlayerPrefs_CS.DeleteKey("BigPriceOpenTime");	
			_drGuiController.LockBigPrize();	

			ClaimReward(item);
			SpawnParticles(item, position);		
		}

		/// <summary>
		/// Coins are added by amount. Power-ups are stored with an expiry amount minutes after the
		/// server's UTC now, so 30 means 30 minutes from now. Any other type grants nothing.
		/// </summary>
		private void ClaimReward(DR_Item item) {
			switch(item.type) {
				case DR_Reward_Type.Coin:
					GameController_CS.Instance.SetCoins(item.amount);
					break;

				case DR_Reward_Type.Magnet:
					PowerupManager_CS.SetMagnetPlayerPref(ServerDate.TodayUTC.AddMinutes(item.amount));
					break;

				case DR_Reward_Type.Griffin:
					PowerupManager_CS.SetGriffinPlayerPref(ServerDate.TodayUTC.AddMinutes(item.amount));
					break;

				case DR_Reward_Type.Shield:
					PowerupManager_CS.SetShieldPlayerPref(ServerDate.TodayUTC.AddMinutes(item.amount));
					break;
			}
		}

		public void SpawnParticles(DR_Item item, Vector3 position) {
			SFXManagerVeltenor_CS.Instance.PurchaseSound();
			_drGuiController.PlayParticles(item.type, position);            
		}

		/// <summary>
		/// Sets the open time to Today plus the span passed in; the span is not divided here.
		/// </summary>
		public void HalveBigPriceTimer(TimeSpan timeRemaining) {
			_bigPriceOpenTime = Today + timeRemaining;
			MyPlayerPrefs_CS.SetString("BigPriceOpenTime", _bigPriceOpenTime.ToString());
		}
        
		private void OnDestroy() {
		}
	}
}
