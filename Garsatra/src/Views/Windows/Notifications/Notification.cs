/*
 * Plain data for one popup: its title, text, optional image, click action and lifetime in
 * milliseconds.
 */
using System;
using System.Windows;

namespace Garsatra.Views.Windows.Notifications
{
    public class Notification
    {
        public string Title { get; set; }
        public string Text { get; set; }

        public string ImageUri { get; set; }

        public Action ClickAction { get; set; }
        public int TimeToHideMsec{get;set;}
    }
}
