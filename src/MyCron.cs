/*
 * Wraps a CronExpression with a duration in seconds and an optional active window. Create parses
 * the expression and then stores the duration. The remaining-time methods measure from the
 * expression's previous run before now.
 */
using UnityEngine;
using System;

public class MyCron
{
	public CronExpression m_CronExp;

	private string m_originCron = string.Empty;

	/// <summary>
	/// Zero ticks means no bound, and a failed parse leaves the bound at zero.
	/// </summary>
	private DateTime m_dateStart = new DateTime (0);
	private DateTime m_dateEnd = new DateTime (0);

	private float m_fDuration;

	static GameObject s_CronContain = null;

	public static MyCron Create (string strCron, float duration = 0)
	{
		MyCron item = new MyCron ();
		item.ParseCronData (strCron, duration);
		return item;
	}

	public void ParseCronData (string strCron, float duration = 0)
	{
		SetCronExpression (strCron);
		SetDuration (duration);
	}

	public void SetCronExpression (string strCron)
	{
		m_originCron = strCron;

		m_CronExp = CronExpression.factory (m_originCron);
	}

	public void SetDuration (float duration)
	{
		m_fDuration = duration;
	}

	public void SetStartTime (string date)
	{
		try {
			m_dateStart = DateTime.Parse (date);
		} catch (FormatException) {
			Debug.LogWarning ("Error Format : <" + date + "> , no Zero year, no Zero Month, no Zero Day!!");
		}
	}

	public void SetEndTime (string date)
	{
		try {
			m_dateEnd = DateTime.Parse (date);
		} catch (FormatException) {
			Debug.LogWarning ("Error Format : <" + date + "> , no Zero year, no Zero Month, no Zero Day!!");
		}
	}

	public bool CheckEnable ()
	{
		DateTime dtNow = DateTime.Now;

		// Outside the set window the cron is disabled. Each bound only applies once it is set.
		if ((m_dateStart.Ticks != 0 && dtNow.Ticks < m_dateStart.Ticks) || (m_dateEnd.Ticks != 0 && dtNow.Ticks > m_dateEnd.Ticks)) {
			return false;
		}

		return true;
	}

	public DateTime GetRemainDateTime ()
	{
		System.DateTime _dateTime = m_CronExp.getPreviousRunDate (System.DateTime.Now);
		_dateTime = _dateTime.AddSeconds (m_fDuration);

		return _dateTime;
	}

	public float GetRemainTimeNow ()
	{
		DateTime dtNow = DateTime.Now;
		if (CheckEnable () == false) {
			return -1;
		}

		System.DateTime _dateTime = m_CronExp.getPreviousRunDate (dtNow);

		// A tick is 100 ns, so 1e-7 turns ticks into seconds. With a duration of 3600 and a
		// previous run 600 s ago, the result is 3000. A negative result means the duration has
		// passed, and -1 means the cron is disabled.
		return m_fDuration + (0.0000001f * (_dateTime.Ticks - dtNow.Ticks));
	}

	public long GetUnixStartTime ()
	{
		// Seconds from 1970-01-01 to the previous run, after converting that run to UTC.
		return Convert.ToInt64 (m_CronExp.getPreviousRunDate (System.DateTime.Now).ToUniversalTime ().Subtract (new System.DateTime (1970, 1, 1)).TotalSeconds);
	}

}
