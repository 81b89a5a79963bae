/*
 * Lets only one copy of the entry application run per user name by holding a named global mutex.
 * IsAllowedToStart must be called first: it creates the mutex and tries to take it without
 * waiting. Release returns the mutex only if that attempt succeeded.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Garsatra.Infrastructure.Helpers
{
  public static class OneInstanceProtector
  {
    private static bool _isHandled;
    
    private static Mutex _mutex;

    public static bool IsAllowedToStart()
    {
      var isAllowedToStart = false;
      // The Global\\ prefix makes the mutex name visible across all sessions on the machine.
      var mutexName = "Global\\" + MutexName();
      
      _mutex = new Mutex(false, mutexName);
      
      try
      {
        _isHandled = _mutex.WaitOne(0, false);
        isAllowedToStart = _isHandled;
      }
      catch
      {
        _isHandled = false;
      }

      return isAllowedToStart;
    }

    private static string MutexName()
    {
      string mutexName;
      try
      {
        var username = Environment.UserName;
        using (var sha = SHA1.Create())
        {
          // SHA-1 of the user name plus the entry assembly name, as 40 hex digits, gives each user
          // and application a separate mutex.
          mutexName = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(username + Assembly.GetEntryAssembly()?.GetName().Name))).Replace("-", "");
        }
      }
      catch
      {
        mutexName = "d0a026f7ff774907ad0189dc64f68218";
      }

      return mutexName;
    }

    public static void Release()
    {
      if (!_isHandled)
        return;
      try
      {
        _mutex.ReleaseMutex();
      }
      catch
      {
      }
    }
  }
}
