/*
 * Shared extensions: week numbers and a Monday-first weekday, showing and hiding canvas groups,
 * glow and select/deselect hooks for UI buttons, flooring floats, and an in-place seeded shuffle.
 */
using System;
using System.Globalization;
using SpriteGlow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class ExtensionMethods_CS
{
    // The same en-US calendar GetServerDate_CS uses, so weeks agree everywhere.
    public static Calendar calendar = new CultureInfo("en-US").Calendar;

    public static int GetWeekOfYear(this DateTime date)
    {
        // With FirstDay and Monday, week 1 runs from January 1 to the first Sunday; if January 1
        // is a Sunday, January 2 already starts week 2.
        return calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
    }

    // Monday is 0 and Sunday is 6.
    public static int MyDayofWeek(this DateTime date)
    {
        // DayOfWeek counts Sunday as 0, so Monday (1) becomes 0, Saturday (6) becomes 5, and
        // Sunday becomes 6.
        return date.DayOfWeek == DayOfWeek.Sunday ? 6 : (int)date.DayOfWeek - 1;
    }

    public static void ActivateCanvas(this CanvasGroup canvasGroup)
    {
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        // Turning off raycast blocking as well as interaction lets a hidden group pass clicks to
        // whatever lies under it.
        canvasGroup.blocksRaycasts = true;
    }

    public static void DeactivateCanvas(this CanvasGroup canvasGroup)
    {
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    public static SpriteImageGlow AddGlow(this Image image, GlowMaterialScriplatble_CS glowAsset)
    {
        // A new glow component is added on every call.
        SpriteImageGlow glow = image.gameObject.AddComponent<SpriteImageGlow>();
        glow.GlowColor = glowAsset.glowColor;
        glow.GlowBrightness = glowAsset.glowBrightness;
        return glow;
    }

    public static void AddEventTrigger(this GameObject gameObject, Action<GameObject> onSelect, Action<GameObject> onDeselect)
    {
        // Reusing an existing EventTrigger keeps its entries; each call appends one Select and one
        // Deselect entry.
        EventTrigger trigger = gameObject.GetComponent<EventTrigger>();
        if (trigger == null)
            trigger = gameObject.AddComponent<EventTrigger>();

        EventTrigger.Entry select = new EventTrigger.Entry();
        select.eventID = EventTriggerType.Select;
        // The callbacks get the GameObject itself, not the event data.
        select.callback.AddListener(data => onSelect(gameObject));
        trigger.triggers.Add(select);

        EventTrigger.Entry deselect = new EventTrigger.Entry();
        deselect.eventID = EventTriggerType.Deselect;
        deselect.callback.AddListener(data => onDeselect(gameObject));
        trigger.triggers.Add(deselect);
    }

    public static int ToIntFloor(this float value)
    {
        return Mathf.FloorToInt(value);
    }

    // Fisher-Yates shuffle in place; the same seed gives the same order.
    public static void Shuffle<T>(this System.Random random, T[] array)
    {
        for (int i = array.Length - 1; i > 0; i--)
        {
            // Next(i + 1) returns 0 to i inclusive, so an element may stay where it is; for length
            // 3, i = 2 picks from 0–2, then i = 1 picks from 0–1.
            int j = random.Next(i + 1);
            T temp = array[i];
            array[i] = array[j];
            array[j] = temp;
        }
    }
}
