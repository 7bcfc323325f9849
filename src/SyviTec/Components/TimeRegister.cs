using System.Collections;
using FluxCore;
using UnityEngine;

namespace SyviTec
{
    /// <summary>
    /// A subscriber that owns time entries of the TimeManager: once the TimeManager is ready it binds its saved entries
    /// again (CheckExistingObjects, which a manager overrides to start the entries it needs), and it turns an entry's
    /// key back into the object it stands for (ConvertKeyToObject).
    /// </summary>
    public class TimeRegister : SubscriberBase
    {
        protected void StartRegisterToTimeManagerCoroutine()
        {
            StartCoroutine(RegisterToTimeManager());
        }

        private IEnumerator RegisterToTimeManager()
        {
            yield return TimeManager.WaitForActivation(CheckExistingObjects);
        }

        protected virtual void CheckExistingObjects()
        {
            SingletonComponent<TimeManager>.Instance.reboundAllTimeEntries(gameObject);
        }

        protected virtual object ConvertKeyToObject(string key)
        {
            return key;
        }
    }
}
