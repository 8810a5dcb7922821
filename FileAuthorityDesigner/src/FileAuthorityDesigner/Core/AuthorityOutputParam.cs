/*
 * Holds the settings for one authority output run as public fields with no logic of its own: tree
 * depth values, the target path and sheet info, checkbox flags choosing which outputs and columns
 * to produce, reverse-lookup data, server names and the user matrix parameters.
 */
using System.Collections.Generic;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner.Core
{
    public class AuthorityOutputParam : OutputThreadParam
    {
        public int nTreeLevel;
        /// <summary>
        /// Starts at 2 unless the caller sets it, while nTreeLevel has no initializer and starts at
        /// 0.
        /// </summary>
        public int nKeepLevel = 2;
        public string strFullPath;
        public XSheetInfo xsInfo = new XSheetInfo();

        public bool IscheckBoxOutputFile;
        public bool IscheckBoxOutputAutholity;
        public bool IscheckBoxOutputAutholitySort;
        public bool IscheckBoxOutputUserMatrix;
        public bool IscheckBoxOutputShareFolder;
        public bool IscheckBoxOutputReverseLookup;
        public bool IscheckBoxOutputReverseLookupInherited;
        public bool IsOmitInherited;
        public bool IsCheckPassword;
        public Dictionary<int, System.Collections.Generic.SortedSet<int>> dicReverseLookup;
        public bool IscheckBoxOutputSize;
        public bool IscheckBoxOutputTimeStamp;
        public bool IscheckBoxOutputTree;
        public string strServerName_FileRoot;
        public System.Collections.Hashtable htUserSids;

        public bool LicencePassed;
        public string strServerName_Fixed;
        public ThreadParamUserList m_ThreadParamUserMatrix;

        public bool OwnerSettingDisplay;
    }
}
