using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore.Adaptors;
using Newtonsoft.Json;
using UnityEngine;

namespace FluxCore
{
    /// <summary>
    /// Keeps the game's timers (farm plots, need decrease, skill item cool-downs, free spins…). A time entry belongs to
    /// the game object that started it: when it ends, that object's ITimeRegister components are told, with how many
    /// periods went by for a repeating entry. Entries count against the game's clock and are saved, so a timer goes on
    /// across a restart: the owner binds its entries again (reboundAllTimeEntries, updateAndReboundTimeEntry) and is
    /// told of what ended meanwhile. An entry whose owner is gone is kept, frozen, until an owner of that name binds it.
    /// </summary>
    public class TimeManager : BaseManager<TimeManager>
    {
        private const string EntriesKey = "TimeManager.Entries";
        private const string TimeScaleKey = "TimeScale";

        private readonly Dictionary<string, ActiveTimeEntry> entries = new Dictionary<string, ActiveTimeEntry>();

        private void Awake()
        {
            Timestamp.Anchor();
        }

        protected override IEnumerator InitializeManager()
        {
            LoadEntries();
            SetManagerReady();
            yield break;
        }

        private void Update()
        {
            if (!IsReady())
            {
                return;
            }

            DateTime now = Timestamp.GetServerDateTime();
            List<ActiveTimeEntry> finished = null;
            foreach (ActiveTimeEntry entry in entries.Values)
            {
                if (entry.owner == null)
                {
                    entry.owner = null;
                    continue;
                }
                if (now >= entry.GetFinishDate())
                {
                    if (finished == null)
                    {
                        finished = new List<ActiveTimeEntry>();
                    }
                    finished.Add(entry);
                }
            }

            if (finished == null)
            {
                return;
            }

            foreach (ActiveTimeEntry entry in finished)
            {
                FinishEntry(entry, now);
            }
            SaveEntries();
        }

        private void FinishEntry(ActiveTimeEntry entry, DateTime now)
        {
            int callTimes = 1;
            if (entry.isRepeating && entry.durationSeconds > 0.0)
            {
                callTimes = Math.Max(1, (int)Math.Floor((now - entry.beginDate).TotalSeconds / entry.durationSeconds));
                entry.beginDate = entry.beginDate.AddSeconds(callTimes * entry.durationSeconds);
            }
            else
            {
                entries.Remove(entry.subscribeKey);
            }

            GameObject owner = entry.owner;
            foreach (ITimeRegister register in owner.GetComponents<ITimeRegister>())
            {
                register.onTimeFinish(entry.clientObjectKey, callTimes);
            }
        }

        private static double ScaledDuration(double seconds)
        {
            int timeScale = PlayerPrefs.GetInt(TimeScaleKey, 1);
            return timeScale > 1 ? seconds / timeScale : seconds;
        }

        private ActiveTimeEntry FindLogEntry(GameObject owner, string clientObjectKey)
        {
            ActiveTimeEntry entry;
            entries.TryGetValue(ActiveTimeEntry.CreateSubscribeKey(owner.name, clientObjectKey), out entry);
            return entry;
        }

        public ActiveTimeEntry startTimeEntry(GameObject owner, string clientObjectKey, float durationSeconds, bool isRepeating = false)
        {
            ActiveTimeEntry entry = new ActiveTimeEntry
            {
                subscribeKey = ActiveTimeEntry.CreateSubscribeKey(owner.name, clientObjectKey),
                ownerName = owner.name,
                clientObjectKey = clientObjectKey,
                beginDate = Timestamp.GetServerDateTime(),
                requestedSeconds = durationSeconds,
                durationSeconds = ScaledDuration(durationSeconds),
                isRepeating = isRepeating,
                owner = owner
            };
            entries[entry.subscribeKey] = entry;
            SaveEntries();
            return entry;
        }

        /// <summary>
        /// Binds the owner's entry of that key again, with the duration given (it keeps its begin date, so the time that
        /// went by still counts), or starts it if there is none.
        /// </summary>
        public ActiveTimeEntry updateAndReboundTimeEntry(GameObject owner, string clientObjectKey, float durationSeconds, bool isRepeating = true)
        {
            ActiveTimeEntry entry = FindLogEntry(owner, clientObjectKey);
            if (entry == null)
            {
                return startTimeEntry(owner, clientObjectKey, durationSeconds, isRepeating);
            }

            entry.requestedSeconds = durationSeconds;
            entry.durationSeconds = ScaledDuration(durationSeconds);
            entry.isRepeating = isRepeating;
            entry.owner = owner;
            SaveEntries();
            return entry;
        }

        /// <summary>Binds to the owner every saved entry of an owner of its name.</summary>
        public void reboundAllTimeEntries(GameObject owner)
        {
            foreach (ActiveTimeEntry entry in entries.Values)
            {
                if (entry.ownerName == owner.name)
                {
                    entry.owner = owner;
                }
            }
        }

        /// <summary>Unbinds the entry from its owner: it is kept, and its time goes on, but nobody is told until it is bound again.</summary>
        public void unboundAndFreezeTimeEntry(ActiveTimeEntry entry)
        {
            if (entry == null)
            {
                return;
            }
            entry.owner = null;
            SaveEntries();
        }

        /// <summary>Starts every entry again from now, with the time scale the cheats set.</summary>
        public void restartAllActiveEntries()
        {
            DateTime now = Timestamp.GetServerDateTime();
            foreach (ActiveTimeEntry entry in entries.Values)
            {
                entry.beginDate = now;
                entry.durationSeconds = ScaledDuration(entry.requestedSeconds);
            }
            SaveEntries();
        }

        public ActiveTimeEntry getActiveEntry(GameObject owner, string clientObjectKey)
        {
            ActiveTimeEntry entry = FindLogEntry(owner, clientObjectKey);
            return entry != null && entry.owner == owner ? entry : null;
        }

        public bool activeEntryExists(GameObject owner, string clientObjectKey)
        {
            return getActiveEntry(owner, clientObjectKey) != null;
        }

        public bool activeEntryExists(string subscribeKey)
        {
            ActiveTimeEntry entry;
            return subscribeKey != null && entries.TryGetValue(subscribeKey, out entry) && entry.owner != null;
        }

        /// <summary>Whether an entry of that key is kept for an owner of this name, bound or not.</summary>
        public bool activeEntryLogExists(GameObject owner, string clientObjectKey)
        {
            return FindLogEntry(owner, clientObjectKey) != null;
        }

        /// <summary>Ends the owner's entry without telling it; with removeLog false the entry is only unbound.</summary>
        public void deleteTimeEntry(GameObject owner, string clientObjectKey, bool removeLog)
        {
            ActiveTimeEntry entry = FindLogEntry(owner, clientObjectKey);
            if (entry == null)
            {
                SingletonComponent<LogManager>.Instance.logWarning("No time entry " + clientObjectKey + " for " + owner.name, LogPriority.Low, "TimeManager", "deleteTimeEntry");
                return;
            }
            if (removeLog)
            {
                entries.Remove(entry.subscribeKey);
                SaveEntries();
            }
            else
            {
                unboundAndFreezeTimeEntry(entry);
            }
        }

        public void deleteTimeEntry(string subscribeKey)
        {
            if (subscribeKey != null && entries.Remove(subscribeKey))
            {
                SaveEntries();
            }
        }

        private void LoadEntries()
        {
            entries.Clear();
            string json = PlayerPrefs.GetString(EntriesKey, string.Empty);
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            try
            {
                List<ActiveTimeEntry> saved = JsonConvert.DeserializeObject<List<ActiveTimeEntry>>(json);
                foreach (ActiveTimeEntry entry in saved)
                {
                    entries[entry.subscribeKey] = entry;
                }
            }
            catch (JsonException e)
            {
                SingletonComponent<LogManager>.Instance.logError("Saved time entries cannot be read: " + e.Message, LogPriority.High, "TimeManager", "LoadEntries");
            }
        }

        private void SaveEntries()
        {
            PlayerPrefs.SetString(EntriesKey, JsonConvert.SerializeObject(new List<ActiveTimeEntry>(entries.Values)));
            Timestamp.SaveClock();
            PlayerPrefs.Save();
        }

        protected override void SaveFluxData(bool isImmediate)
        {
            SaveEntries();
        }
    }
}
