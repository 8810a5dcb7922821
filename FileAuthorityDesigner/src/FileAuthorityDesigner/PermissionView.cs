/*
 * Turns file-system access entries into display text, and finds the ancestor path that each
 * inherited entry of a DACL comes from. AccessText expands the generic rights bits into file
 * rights before matching a few fixed masks to message texts. InheritanceSources asks
 * Ntfs.NtfsSecurity when it is active, and otherwise calls GetInheritanceSource. It stores each
 * ancestor under a SourceKey built from the SID, the allow/deny type and the inheritance and
 * propagation flags. FindSource builds the same key from a FileSystemAccessRule to look the path
 * up, and paths go to and come back from the API in \\?\ form.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using FileAuthorityDesigner.Lib;


namespace FileAuthorityDesigner
{
  internal static class PermissionView
  {
    #region  DllImport - Windows Security API


    /// <summary>
    /// Returns the Win32 error code directly, so SetLastError is off. pInheritArray must point to
    /// caller memory holding one INHERITED_FROM per ACE of pAcl, in ACE order.
    /// </summary>
    [DllImport("advapi32.dll", EntryPoint = "GetInheritanceSourceW", CharSet = CharSet.Unicode, SetLastError = false)]
    private static extern uint GetInheritanceSource(
      string                                      pObjectName,
      int                                         ObjectType,
      uint                                        SecurityInfo,
      [MarshalAs(UnmanagedType.Bool)] bool        Container,
      IntPtr                                      pObjectClassGuids,
      uint                                        GuidCount,
      byte[]                                      pAcl,
      IntPtr                                      pfnArray,
      ref GENERIC_MAPPING                         pGenericMapping,
      IntPtr                                      pInheritArray
    );


    /// <summary>
    /// Releases the ancestor names the API wrote into the array; the array memory itself stays with
    /// the caller.
    /// </summary>
    [DllImport("advapi32.dll", SetLastError=false)]
    private static extern uint FreeInheritedFromArray(
      IntPtr                                      pInheritArray,
      ushort                                      AceCnt,
      IntPtr                                      pfnArray
    );


    /// <summary>
    /// Field order must match the native structure: read, write, execute, all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct GENERIC_MAPPING
    {
      public uint GenericRead;
      public uint GenericWrite;
      public uint GenericExecute;
      public uint GenericAll;
    }


    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
    private struct INHERITED_FROM
    {
      public int    GenerationGap;
      /// <summary>
      /// Points into memory owned by the API result, so it is read before FreeInheritedFromArray
      /// runs and is never freed here.
      /// </summary>
      public IntPtr AncestorName;
    }
    #endregion


    #region  Constants - Windows Security API


    private const uint FILE_GENERIC_READ  = 0x00120089;
    private const uint FILE_GENERIC_WRITE = 0x00120116;
    private const uint FILE_GENERIC_EXECUTE = 0x001200A0;
    private const uint FILE_ALL_ACCESS = 0x001F01FF;

    private const uint SYNCHRONIZE = 0x00100000;

    private const int  SE_FILE_OBJECT = 1;

    private const uint DACL_SECURITY_INFORMATION = 0x00000004;
    #endregion


    #region  Method - view support


    // Convert rights to one of the common permission names.
    // IsDirectory and inheritanceFlags choose between two names for
    // read-and-execute rights on a directory inherited by containers only.
    public static string  AccessText(FileSystemRights rights, InheritanceFlags inheritanceFlags, bool IsDirectory)
    {
      uint nRights = (uint)rights;

      // The four high bits are generic rights; each one adds its file-specific set, the same sets
      // passed as GENERIC_MAPPING below.
      if((nRights & 0x10000000u) != 0) { nRights = nRights | FILE_ALL_ACCESS;   }
      if((nRights & 0x80000000u) != 0) { nRights = nRights | FILE_GENERIC_READ;  }
      if((nRights & 0x40000000u) != 0) { nRights = nRights | FILE_GENERIC_WRITE; }
      if((nRights & 0x20000000u) != 0) { nRights = nRights | FILE_GENERIC_EXECUTE; }
      // Clears the generic bits and bit 0x00100000, the SYNCHRONIZE value, so a mask matches with
      // or without SYNCHRONIZE. Example: 0x80000000 alone becomes 0x80120089, then 0x00020089,
      // which takes the 10258 branch.
      nRights = nRights & 0x00EFFFFF;

      if(nRights == 0x000F01FF)
        return Msg(10254);

      if(nRights == 0x000301BF)
        return Msg(10255);

      if(nRights == 0x000200A9)
      {
        // Only a directory whose flags equal ContainerInherit exactly gets 10257; ContainerInherit
        // with ObjectInherit, or any file, gets 10256.
        if(IsDirectory != true || inheritanceFlags != InheritanceFlags.ContainerInherit)
          return Msg(10256);
        return Msg(10257);
      }

      if(nRights == 0x00020089)
        return Msg(10258);

      if(nRights == (uint)FileSystemRights.Write)
        return Msg(10259);

      // Any mask not matched above gets message 10260.
      return Msg(10260);
    }


    // Get where the inherited entries of the given DACL are inherited from,
    // using GetInheritanceSource. Keys are SourceKey strings, values are
    // the paths of the ancestors.
    public static Dictionary<string, string>  InheritanceSources(string strPath, bool IsDirectory, byte[] dacl)
    {
      Dictionary<string, string>              list;

      // Keys compare ignoring case; when several ACEs share a key, only the first one's ancestor
      // is kept.
      list = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

      // Off Windows the NTFS stand-in knows where each inherited entry comes from.
      if(Ntfs.NtfsSecurity.Active)
      {
        foreach(KeyValuePair<CommonAce, string> source in Ntfs.NtfsSecurity.InheritedFrom(strPath, IsDirectory))
        {
          string strSourceKey = SourceKey(source.Key.SecurityIdentifier, source.Key.AceQualifier == AceQualifier.AccessDenied ? AccessControlType.Deny : AccessControlType.Allow, source.Key.InheritanceFlags, source.Key.PropagationFlags);
          if(!list.ContainsKey(strSourceKey))
            list.Add(strSourceKey, source.Value);
        }
        return list;
      }

      // Without a DACL, or with an empty one, an empty dictionary is returned and the API is not
      // called.
      if(dacl == null)
        return list;

      RawAcl                                  rawACL;

      rawACL = new RawAcl(dacl, 0);

      if(rawACL.Count == 0)
        return list;

      int                                     nSize;

      nSize = Marshal.SizeOf(typeof(INHERITED_FROM));

      IntPtr                                  pInheritedFrom;

      // One INHERITED_FROM slot per ACE; the loop below reads slot nIndex for ACE nIndex.
      pInheritedFrom = Marshal.AllocHGlobal(nSize * rawACL.Count);

      bool                                    bArrayCreated;

      bArrayCreated = false;
      try
      {
        GENERIC_MAPPING                       GenericMapping;

        GenericMapping.GenericRead    = FILE_GENERIC_READ;
        GenericMapping.GenericWrite   = FILE_GENERIC_WRITE;
        GenericMapping.GenericExecute = FILE_GENERIC_EXECUTE;
        GenericMapping.GenericAll     = FILE_ALL_ACCESS;

        uint                                  nResult;

        nResult = GetInheritanceSource(
                    ToApiPath(strPath),
                    SE_FILE_OBJECT,
                    DACL_SECURITY_INFORMATION,
                    IsDirectory,
                    IntPtr.Zero,
                    0,
                    dacl,
                    IntPtr.Zero,
                    ref GenericMapping,
                    pInheritedFrom
                  );
        // On an error code the empty dictionary is returned; finally still frees the buffer but
        // skips FreeInheritedFromArray because bArrayCreated is false.
        if(nResult != 0)
        {
          FADLog.Info(
            "PermissionView.InheritanceSources; GetInheritanceSource=" + nResult.ToString()
          );
          return list;
        }
        bArrayCreated = true;

        for(int nIndex = 0; nIndex < rawACL.Count; nIndex++)
        {
          CommonAce                           ace;

          ace = rawACL[nIndex] as CommonAce;
          // Object ACEs and entries set on this object itself have no ancestor to report.
          if(ace == null || (ace.AceFlags & AceFlags.Inherited) == 0)
            continue;

          INHERITED_FROM                      inheritedFrom;

          // The slot address is the base plus nSize times the index, computed in 64 bits.
          inheritedFrom = (INHERITED_FROM)Marshal.PtrToStructure(new IntPtr(pInheritedFrom.ToInt64() + (long)nSize * nIndex), typeof(INHERITED_FROM));
          string strInheritedFrom = (inheritedFrom.AncestorName != IntPtr.Zero ? Marshal.PtrToStringUni(inheritedFrom.AncestorName) : null);
          // Inherited ACEs without an ancestor name are left out, so FindSource returns null for
          // them.
          if(string.IsNullOrEmpty(strInheritedFrom))
            continue;

          AccessControlType                   type = (ace.AceQualifier == AceQualifier.AccessDenied ? AccessControlType.Deny : AccessControlType.Allow);

          string                              strKey;

          strKey = SourceKey(ace.SecurityIdentifier, type, ace.InheritanceFlags, ace.PropagationFlags);
          if(!list.ContainsKey(strKey))
            list.Add(strKey, FromApiPath(strInheritedFrom));
        }
      }
      catch(Exception e)
      {
        // Entries gathered before the exception stay in the returned dictionary.
        FADLog.Error(
          "PermissionView.InheritanceSources; " + strPath,
          e
        );
      }
      finally
      {
        // Names are freed only after a successful call, and always before the buffer that holds
        // their pointers.
        if(bArrayCreated == true)
          FreeInheritedFromArray(pInheritedFrom, (ushort)rawACL.Count, IntPtr.Zero);
        Marshal.FreeHGlobal(pInheritedFrom);
      }
      return list;
    }


    // Key to identify an ACE in InheritanceSources.
    public static string  SourceKey(SecurityIdentifier sid, AccessControlType type, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags)
    {
      // Example: "S-1-5-32-545|Allow|ContainerInherit, ObjectInherit|None". Rights are not part of
      // the key, so entries that differ only in rights share one key.
      return sid.Value + "|" + type.ToString() + "|" + inheritanceFlags.ToString() + "|" + propagationFlags.ToString();
    }


    // Find where an item of GetAccessRules(includeInherited:true) is
    // inherited from. Null if not found.
    public static string  FindSource(Dictionary<string, string> sources, FileSystemAccessRule rule)
    {
      if(sources == null || sources.Count == 0)
        return null;
      try
      {
        SecurityIdentifier                    sid;

        sid = rule.IdentityReference as SecurityIdentifier;
        if(sid == null)
          sid = (SecurityIdentifier)rule.IdentityReference.Translate(typeof(SecurityIdentifier));

        string                                strPath;

        strPath = null;
        if(sources.TryGetValue(SourceKey(sid, rule.AccessControlType, rule.InheritanceFlags, rule.PropagationFlags), out strPath))
          return strPath;
      }
      catch(Exception)
      {
      }
      return null;
    }


    // Give GetInheritanceSource a \\?\ path so that long paths and UNC
    // paths are accepted.
    private static string  ToApiPath(string strPath)
    {
      if(strPath.StartsWith(@"\\?\"))
        return strPath;

      // \\srv\share\a becomes \\?\UNC\srv\share\a.
      if(strPath.StartsWith(@"\\"))
        return @"\\?\UNC\" + strPath.Substring(2);

      // C:\Data becomes \\?\C:\Data.
      return @"\\?\" + strPath;
    }


    // Remove the \\?\ prefix from INHERITED_FROM.AncestorName and return
    // a normal path.
    private static string  FromApiPath(string strPath)
    {
      // This test must come before the plain \\?\ test, which would also match and leave UNC\ in
      // front. \\?\UNC\srv\share becomes \\srv\share.
      if(strPath.StartsWith(@"\\?\UNC\", StringComparison.OrdinalIgnoreCase))
        return @"\\" + strPath.Substring(8);

      if(strPath.StartsWith(@"\\?\"))
        return strPath.Substring(4);

      return strPath;
    }


    /// <summary>
    /// Looks up the message text for the given ID in Messages.
    /// </summary>
    private static string  Msg(int nMessageID)
    {
      return Messages.Message(nMessageID);
    }
    #endregion
  }
}
