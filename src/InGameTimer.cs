/*
 * Turns elapsed seconds into a day within a week, a week within a month and a month count, and
 * announces each rollover on the observer channel. Advance does all the counting; AdvanceByDay
 * simply feeds it one full day. The two constructors either start at zero or restore six fields in
 * the order Save writes them.
 */
using UnityEngine;
using DG.Tweening;
using System.IO;

public class InGameTimer
{

    /// <summary>
    /// Index of the day within the week, from 0 to daysInAWeek - 1.
    /// </summary>
    public int day { get; private set; }
    private int week;
    private int month;
    /// <summary>
    /// Fixed and not saved, unlike daysInAWeek and timeInADay.
    /// </summary>
    private const int WEEKS_IN_MONTH = 4;
    private float currentDayTime;
    private int daysInAWeek;
    private float timeInADay;

    public const string TIMER_DAY_CHANNEL = "IN_GAME_DAY_TIMER";
    public const string TIMER_DAY_MESSAGE_KEY = "IN_GAME_TIMER_NEW_DAY";
    public const string TIMER_MONTH_MESSAGE_KEY = "IN_GAME_TIMER_NEW_MONTH";

    /// <summary>
    /// Both are 0 but are used in different messages, so they do not clash.
    /// </summary>
    public const int TIMER_NEW_DAY_VALUE = 0;
    public const int TIMER_NEW_MONTH_VALUE = 0;
    public const int DAYS_IN_A_WEEK = 5;
    public const float SECONDS_IN_A_DAY = 10; 

    public InGameTimer(int _daysInAWeek, float _timeInADay)
    {
        daysInAWeek = _daysInAWeek;
        timeInADay = _timeInADay;

        week = 0;
        currentDayTime = 0;
        day = 0;
        month = 0;
    }

    public InGameTimer(BinaryReader reader, int loadedSaveVer)
    {
        daysInAWeek = reader.ReadInt32();
        timeInADay = reader.ReadSingle();
        week = reader.ReadInt32();
        currentDayTime = reader.ReadSingle();
        day = reader.ReadInt32();
        month = reader.ReadInt32();
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(daysInAWeek);
        writer.Write(timeInADay);
        writer.Write(week);
        writer.Write(currentDayTime);
        writer.Write(day);
        writer.Write(month);
    }

    /// <summary>
    /// A day rolls over once time reaches timeInADay; with 10 seconds, exactly 10 starts the next
    /// day.
    /// </summary>
    public void Advance(float time)
    {
        currentDayTime += time;
        // The loop handles several days in one call. For example, with 10-second days starting at
        // 0, Advance(25) rolls two days and leaves 5. The day message is sent after the week wrap,
        // so on the last day of a week listeners see day 0. The month message follows the day
        // message.
        while(currentDayTime >= timeInADay)
        {
            currentDayTime -= timeInADay;
            day++;
            if(day >= daysInAWeek)
            {
                day = 0;
                week++;
            }
            SendDayAdvanceMessage();
            if(week >= WEEKS_IN_MONTH)
            {
                week = 0;
                month++;
                SendMonthAdvanceMessage();
            }
        }
    }

    public void SendDayAdvanceMessage()
    {
        ObserverEngine.ObserverMessage message = new ObserverEngine.ObserverMessage(TIMER_DAY_MESSAGE_KEY);
        message.data[TIMER_NEW_DAY_VALUE] = day;
        SingletonTemplate<ObserverEngine>.instance.SendGameMessage(TIMER_DAY_CHANNEL, message);
    }

    public void SendMonthAdvanceMessage()
    {
        ObserverEngine.ObserverMessage message = new ObserverEngine.ObserverMessage(TIMER_MONTH_MESSAGE_KEY);
        message.data[TIMER_NEW_MONTH_VALUE] = month;
        // Also sent on the day channel, so listeners on that channel tell the two messages apart
        // by key.
        SingletonTemplate<ObserverEngine>.instance.SendGameMessage(TIMER_DAY_CHANNEL, message);
    }

    /// <summary>
    /// Fraction of the week elapsed, from 0 up to but not including 1. For example, with day 2, 4
    /// of 10 seconds in, and 5-day weeks: (20 + 4) / 50 = 0.48.
    /// </summary>
    public float WeekPercentageComplete()
    {
        return (day * timeInADay + currentDayTime) / (daysInAWeek * timeInADay);
    }

    public static string GetDayName(int day)
    {
        return TranslationHandler.Translate("day_" + day);
    }

    /// <summary>
    /// Sprite numbers start at 1, so day 0 maps to game_day1.
    /// </summary>
    public static string GetDayTextIcon(int day)
    {
        return "<sprite name=\"game_day" + (day + 1) + "\">";
    }

    /// <summary>
    /// Always starts the next day, keeping the time already passed in the current one.
    /// </summary>
    public void AdvanceByDay()
    {
        Advance(timeInADay);
    }
}
