/*
 * Keeps a culture per thread, keyed by managed thread id. DeclareUserLanguage sets it for the
 * calling thread, and CurrentCulture returns it, or CurrentUICulture when that thread declared
 * none, so a declaration only affects reads made on the same thread.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using System.Xml.Serialization;

namespace Cysaria.Tasman.Api.Util;

public static class CultureStore {
    private static readonly HashMap<int, CultureInfo> ThreadCache = new HashMap<int, CultureInfo>();

    internal static string CurrentLocalizationName { get => CurrentCulture.ThreeLetterWindowsLanguageName; }

    public static CultureInfo CurrentCulture {
        get {
            int threadId = Thread.CurrentThread.ManagedThreadId;
            CultureInfo info = CultureInfo.CurrentUICulture;
            return ThreadCache.GetOrDefault(threadId, info);
        }
    }

    public static void DeclareUserLanguage(CultureInfo info) {
        int threadId = Thread.CurrentThread.ManagedThreadId;
        ThreadCache.AddOrReplace(threadId, info);
    }

}
