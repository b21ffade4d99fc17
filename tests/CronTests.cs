/*
 * Tests MyCron's search for the latest run at or before a given time and its event window.
 * Previous builds an expression and asks it for that run date. The dates pin down day-of-week
 * ranges, L, W and # forms, steps, lists, month names, a sixth year field, and the errors thrown
 * for bad or impossible expressions.
 */
using System;
using Xunit;

public class CronTests
{
	static DateTime Previous (string cron, DateTime now)
	{
		return MyCron.Create (cron).m_CronExp.getPreviousRunDate (now);
	}

	[Fact]
	public void EventWindowRunsFromTheLatestRun ()
	{
		// Runs every minute, with a window of 3600 seconds from the latest run. The latest run is
		// at most 60 seconds back, so the remaining time lies between about 3540 and 3600; for
		// example, at 12:00:45 the run is 12:00:00, which leaves 3555.
		MyCron cron = MyCron.Create ("* * * * *", 3600);

		Assert.True (cron.CheckEnable ());
		Assert.InRange (cron.GetRemainTimeNow (), 3539f, 3600f);
		Assert.InRange ((cron.GetRemainDateTime () - DateTime.Now).TotalSeconds, 3539, 3600);
		Assert.InRange (DateTimeOffset.UtcNow.ToUnixTimeSeconds () - cron.GetUnixStartTime (), 0, 61);
	}

	[Fact]
	public void DayOfWeekRangeEndingOnSundayHoldsSunday ()
	{
		DateTime sunday = new DateTime (2026, 12, 20, 10, 30, 0);

		// Sunday is accepted both as 7 and as 0 at the end of a range, and 2026-12-20 is a Sunday.
		Assert.Equal (new DateTime (2026, 12, 20, 10, 0, 0), Previous ("0 10 * * 5-7", sunday));
		Assert.Equal (new DateTime (2026, 12, 20, 10, 0, 0), Previous ("0 10 * * 5-0", sunday));
		// Monday to Friday from a Sunday goes back to Friday the 18th.
		Assert.Equal (new DateTime (2026, 12, 18, 10, 0, 0), Previous ("0 10 * * 1-5", sunday));
	}

	[Fact]
	public void EarlierMonthAndYearAreFoundFromTheirLastMinute ()
	{
		DateTime march = new DateTime (2026, 3, 15, 12, 0, 45);

		Assert.Equal (new DateTime (2026, 2, 20, 10, 0, 0), Previous ("0 10 20 2 *", march));
		// L is the last day of the month; February 2026 has 28 days.
		Assert.Equal (new DateTime (2026, 2, 28, 0, 0, 0), Previous ("0 0 L * *", march));
		// A sixth field restricts the year, so the latest run is the last minute of 2024.
		Assert.Equal (new DateTime (2024, 12, 31, 23, 59, 0), Previous ("* * * * * 2024", march));
		// Seconds are dropped: 12:00:45 gives 12:00:00.
		Assert.Equal (new DateTime (2026, 3, 15, 12, 0, 0), Previous ("* * * * *", march));
		Assert.Equal (new DateTime (2026, 1, 1, 0, 0, 0), Previous ("0 0 1 jan *", march));
		// February has no 30th, so the search goes on to January 30, 2026, a Friday and so already
		// a weekday.
		Assert.Equal (new DateTime (2026, 1, 30, 0, 0, 0), Previous ("0 0 30W * *", march));
	}

	[Fact]
	public void ItemsStepsAndWeekdayForms ()
	{
		DateTime sunday = new DateTime (2026, 12, 20, 11, 45, 0);

		Assert.Equal (new DateTime (2026, 12, 20, 10, 30, 0), Previous ("0,30 */2 * * *", sunday));
		// 5-35/10 gives minutes 5, 15, 25 and 35, so at 11:45 the latest is 11:35.
		Assert.Equal (new DateTime (2026, 12, 20, 11, 35, 0), Previous ("5-35/10 * * * *", sunday));
		Assert.Equal (new DateTime (2026, 12, 20, 10, 5, 0), Previous ("05 10 * * *", sunday));
		// 5#3 is the third Friday; in December 2026 the Fridays are the 4th, 11th and 18th.
		Assert.Equal (new DateTime (2026, 12, 18, 0, 0, 0), Previous ("0 0 * * 5#3", sunday));
		// The 19th is a Saturday, so the nearest weekday is Friday the 18th.
		Assert.Equal (new DateTime (2026, 12, 18, 0, 0, 0), Previous ("0 0 19W * *", sunday));
		Assert.Equal (new DateTime (2026, 11, 1, 0, 0, 0), Previous ("0 0 1 NOV *", sunday));
	}

	[Fact]
	public void ClosedWindowGivesMinusOne ()
	{
		MyCron cron = MyCron.Create ("* * * * *", 3600);
		cron.SetStartTime ("2020-01-01");
		cron.SetEndTime ("2021-01-01");
		// An unparsable end date does not reopen the window ended above.
		cron.SetEndTime ("2021-13-45");

		Assert.False (cron.CheckEnable ());
		// -1 means the window is closed.
		Assert.Equal (-1f, cron.GetRemainTimeNow ());
	}

	[Fact]
	public void InvalidOrImpossibleExpressionsThrow ()
	{
		Assert.Throws<ArgumentException> (() => MyCron.Create ("* * *"));
		Assert.Throws<ArgumentException> (() => MyCron.Create ("* * * * MON-FRI"));
		// February 30 never occurs, so the search finds no earlier run and throws.
		Assert.Throws<InvalidOperationException> (() => Previous ("0 0 30 2 *", DateTime.Now));
	}
}
