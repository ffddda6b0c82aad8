/*
 * Holds in a static field the time of the calendar's last refresh.
 */
using UnityEngine;

public class CalendarManager : MonoBehaviour
{
    public static System.DateTime lastRefresh;
}
