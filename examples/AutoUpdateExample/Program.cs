/*
 * Command-line example that signs in with the given user and password, checks the listed software
 * identities for upgrades and runs the update task for them. Each identity gets its own save
 * folder under the install folder and a callback that prints its progress. CheckVersion takes the
 * list by ref, so whatever list it leaves is what gets printed and passed to DoUpdateTask. The
 * main thread blocks on an event until the completion callback sets it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Calrebex.Module.AutoUpdate.Core;
using Calrebex.Module.AutoUpdate.Core.Model;

// AutoUpdateExample <user> <password> <install folder> <software identity>...
if (args.Length < 4)
{
    // Exit code 2 marks a usage error, 1 a failed sign-in and 0 a finished run.
    Console.WriteLine("usage: AutoUpdateExample <user> <password> <install folder> <software identity>...");
    return 2;
}

var updater = new AutoUpdater();
var login = updater.Login(args[0], args[1]);
Console.WriteLine($"login: success={login.Success} code={login.ErrorCode} msg={login.ErrorMsg} t={login.Timestamp}");
if (!login.Success)
{
    return 1;
}

// Arguments from index 3 on are identities; for example, install folder "apps" and identity "X"
// give the full path of apps/X, taken relative to the current directory.
IList<SoftwareUpgradeReq> list = args.Skip(3).Select(identity => new SoftwareUpgradeReq
{
    SoftwareIdentity = identity,
    SavePath = Path.GetFullPath(Path.Combine(args[2], identity)),
    DataCallBack = e => Console.WriteLine($"  {e.ID}: {e.Value} {e.Status} {e.FinishCount}/{e.AllCount}")
}).ToList();

updater.CheckVersionProgressEvent = percent => Console.WriteLine($"check: {percent}%");
bool hasUpgrade = updater.CheckVersion(ref list);
Console.WriteLine($"upgrades: {hasUpgrade} ({string.Join(", ", list.Select(item => item.SoftwareIdentity))})");

// Wait blocks until the callback given to DoUpdateTask calls Set, and the using block disposes the
// event only after that.
using (var finished = new ManualResetEventSlim())
{
    updater.DoUpdateTask(list, () => finished.Set());
    finished.Wait();
}
Console.WriteLine("update finished");

foreach (var item in updater.GetSoftwareUpgradeList())
{
    Console.WriteLine($"saved: {item.SoftwareIdentity} -> {item.SavePath}");
}
return 0;
