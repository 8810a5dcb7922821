/*
 * The questions of the inheritance check box: turning inheritance off asks whether to copy or
 * remove the inherited entries, turning it on asks for confirmation. Both say that the change is
 * written at once, or in batch mode that it is recorded for the batch.
 */
using System;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner
{
    internal class AreAccessRulesProtected_NotChecked : ChoiceDialog
    {
        public enum EXEC_TYPE { Cancel, Copy, Delete }

        public EXEC_TYPE m_EXEC_TYPE = EXEC_TYPE.Cancel;

        public AreAccessRulesProtected_NotChecked()
        {
            Build(Messages.Message(1110), Messages.Message(1111), Messages.Message(1119),
                Tuple.Create<string, Action>(Messages.Message(1010), () => m_EXEC_TYPE = EXEC_TYPE.Copy),
                Tuple.Create<string, Action>(Messages.Message(1215), () => m_EXEC_TYPE = EXEC_TYPE.Delete),
                Tuple.Create<string, Action>(Messages.Message(FADDefine.MESSAGE_0000000402_CANCEL), () => m_EXEC_TYPE = EXEC_TYPE.Cancel));
        }
    }

    internal class AreAccessRulesProtected_Checked : ChoiceDialog
    {
        public enum EXEC_TYPE { Cancel, OK }

        public EXEC_TYPE m_EXEC_TYPE = EXEC_TYPE.Cancel;

        public AreAccessRulesProtected_Checked()
        {
            Build(Messages.Message(306), Messages.Message(1108), Messages.Message(1109),
                Tuple.Create<string, Action>(Messages.Message(FADDefine.MESSAGE_0000001009_OK), () => m_EXEC_TYPE = EXEC_TYPE.OK),
                Tuple.Create<string, Action>(Messages.Message(FADDefine.MESSAGE_0000000402_CANCEL), () => m_EXEC_TYPE = EXEC_TYPE.Cancel));
        }
    }

    /// <summary>
    /// Setting permissions on the root folder of a share from another machine: the warning of
    /// Windows, and whether to go on.
    /// </summary>
    internal class ShareFolderConfirm : ChoiceDialog
    {
        public enum EXEC_TYPE { Cancel, OK }

        public EXEC_TYPE m_EXEC_TYPE = EXEC_TYPE.Cancel;

        public ShareFolderConfirm()
        {
            Build(Messages.Message(1266), Messages.Message(1102), "",
                Tuple.Create<string, Action>(Messages.Message(FADDefine.MESSAGE_0000001009_OK), () => m_EXEC_TYPE = EXEC_TYPE.OK),
                Tuple.Create<string, Action>(Messages.Message(FADDefine.MESSAGE_0000000402_CANCEL), () => m_EXEC_TYPE = EXEC_TYPE.Cancel));
        }
    }
}
