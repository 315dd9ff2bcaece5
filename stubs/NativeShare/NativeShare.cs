// Stand-in for the NativeShare plugin (NativeShare): every share target is found and nothing is shared; each call prints what it does.
using System;
using System.Collections.Generic;

public class NativeShare
{
    private readonly List<string> files = new List<string>();
    private string subject = "";
    private string text = "";
    private string targetPackage;
    private string targetClass;

    /// <summary>
    /// Always returns true without searching: the regex becomes the package name. The plugin
    /// matches installed apps and may find none.
    /// </summary>
    public static bool FindTarget(out string androidPackageName, out string androidClassName, string packageNameRegex, string classNameRegex = null)
    {
        androidPackageName = packageNameRegex;
        androidClassName = packageNameRegex + ".ComposerActivity";
        Console.WriteLine("NativeShare: found target " + androidPackageName + "/" + androidClassName);
        return true;
    }

    public NativeShare AddFile(string filePath, string mime = null)
    {
        files.Add(filePath);
        return this;
    }

    public NativeShare SetSubject(string subject)
    {
        this.subject = subject;
        return this;
    }

    public NativeShare SetText(string text)
    {
        this.text = text;
        return this;
    }

    public NativeShare SetTarget(string androidPackageName, string androidClassName = null)
    {
        targetPackage = androidPackageName;
        targetClass = androidClassName;
        return this;
    }

    public void Share()
    {
        Console.WriteLine("NativeShare: shared to " + targetPackage + "/" + targetClass + " subject \"" + subject + "\" text \"" + text + "\" files [" + string.Join(", ", files) + "]");
    }
}
