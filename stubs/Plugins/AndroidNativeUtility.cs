/*
 * Stand-in for a device plug-in (Android native utilities): only the members that the game calls.
 * It answers from installedPackages, a list that is empty unless a run or a test fills it, and it
 * says on the console what it would start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidNativeUtility
{
    public static readonly AndroidNativeUtility instance = new AndroidNativeUtility();
    public static readonly List<string> installedPackages = new List<string>();

    public event Action<AN_PackageCheckResult> OnPackageCheckResult;

    public void CheckIsPackageInstalled(string packageName) =>
        OnPackageCheckResult?.Invoke(new AN_PackageCheckResult(installedPackages.Contains(packageName)));

    public void RunPackage(string packageName) => Debug.Log("RunPackage " + packageName);
}

public class AN_PackageCheckResult
{
    public AN_PackageCheckResult(bool succeeded) => IsSucceeded = succeeded;
    public bool IsSucceeded { get; }
}
