/*
 * Keeps at most one window of type T alive and builds it on the dispatcher thread the first time
 * Window or Show needs it. Show and Close run on the main thread. Whether the window is closed
 * through Close or by the user, the Closed handler clears the field, so the next access builds a
 * fresh window.
 */
using System;
using System.Windows;
using Garsatra.Infrastructure.Commands.Base;

namespace Garsatra.Services.Dropzone
{
    /// <summary>
    /// Handler for window instance
    /// </summary>
    /// <typeparam name="T">Type of window</typeparam>
    class WindowHandler<T> where T : Window, new()
    {
        private T _instance;

        public T Window
        {
            get
            {
                if (_instance == null)
                {
                    CreateInstance();
                }

                return _instance;
            }
        }
        public void Show()
        {
            MainCommand.ExecuteInMainThread(() =>
           {
               if (_instance == null)
                   CreateInstance();
               _instance.Show();
           });
        }

        public void Close()
        {
            MainCommand.ExecuteInMainThread(() =>
           {
               if (_instance == null)
                   return;
               _instance.Close();
               // The field is checked again because Instance_Closed may already have detached the
               // handler and cleared the field while the window closed.
               ReleaseInstance();
           });
        }
        public void CreateInstance()
        {
            // Synchronous, unlike ExecuteInMainThread: Window hands the instance back right after.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Checking inside the dispatcher call stops a second window from being built when
                // two callers ask for one at the same time.
                if (_instance != null)
                    return;
                _instance = new T();
                _instance.Closed += Instance_Closed;
            });
        }

        private void ReleaseInstance()
        {
            if (_instance != null)
                PerformLastActions();
        }

        private void PerformLastActions()
        {
            _instance.Closed -= Instance_Closed;
            _instance = null;
        }

        private void Instance_Closed(object sender, EventArgs e)
        {
            PerformLastActions();
        }
    }
}
