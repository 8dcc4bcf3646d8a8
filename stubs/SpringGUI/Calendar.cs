// Stand-in for the SpringGUI calendar widget: a UI component whose day, month and year clicks are UnityEvents carrying the picked date (nothing drawn).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace SpringGUI
{
    public class Calendar : UIBehaviour
    {
        [Serializable] public class DateTimeEvent : UnityEvent<DateTime> { }

        public DateTimeEvent onDayClick = new DateTimeEvent();
        public DateTimeEvent onMonthClick = new DateTimeEvent();
        public DateTimeEvent onYearClick = new DateTimeEvent();
    }
}
