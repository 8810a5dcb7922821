/*
 * Counts folders and, optionally, files under a path on a thread pool task that starts in the
 * constructor. The walk uses an explicit stack instead of recursion. The running total is a 64-bit
 * field bumped with Interlocked, so the UI thread can read Count while the walk goes on. A
 * cancellation source is checked before each folder and each entry. Once cancelled, IsComplete and
 * Wait report false even if the walk had already ended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace FileAuthorityDesigner
{
    //============================================================
    // 対象フォルダ配下の項目数を別スレッドで数えるカウンタ
    // 目的:権限付けの進行中ダイアログに項目数と概算を出すために数が要る
    // 条件:開始後は数え続けるだけで、権限付けの処理には関与しない
    //============================================================
    internal class ItemCounter
    {
        /// <summary>
        /// Written by the task and read through Interlocked.Read, so a reader never sees a
        /// half-updated 64-bit value.
        /// </summary>
        private long m_nCount;
        private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();//中止要求の出し口
        private readonly Task m_task;

        //============================================================
        // 全階層のフォルダとファイルを数え始める(停止できる)
        //============================================================
        public ItemCounter(string strPath) 
            : this(strPath, true, int.MaxValue)
        {
        }

        //============================================================
        // フォルダ配下の項目数を指定階層まで別スレッドで数える
        //============================================================
        public ItemCounter(string strPath, bool IsFile, int nMaxLevel)
        {
            CancellationToken token = m_cancel.Token; 
            m_task = Task.Run(() =>
            {
                //フォルダのパスと階層を入れておく
                Stack<KeyValuePair<string, int>> dirStack = 
                    new Stack<KeyValuePair<string,int>>();
                // The root is level 1, and a folder's entries are read only while its level is
                // below nMaxLevel. So nMaxLevel 2 counts just the root's direct children, 1 counts
                // nothing, and int.MaxValue is no limit in practice.
                dirStack.Push(new KeyValuePair<string, int>(strPath, 1));
                while (dirStack.Count > 0 && !token.IsCancellationRequested)
                {
                    KeyValuePair<string, int> path = dirStack.Pop();
                    if (path.Value < nMaxLevel)
                    {
                        try
                        {
                            // A folder that cannot be listed, or an entry whose attributes cannot
                            // be read, ends only that folder; entries already counted stay in the
                            // total.
                            foreach (string strEntry in Directory.EnumerateFileSystemEntries(path.Key))
                            {
                                if (token.IsCancellationRequested)
                                {
                                    return;
                                }
                                bool IsDir = (File.GetAttributes(strEntry) 
                                    & FileAttributes.Directory) != 0;
                                // Directories are always counted; files only when IsFile is true.
                                if (IsDir || IsFile)
                                {
                                    Interlocked.Increment(ref m_nCount);
                                }
                                // Reparse-point folders such as junctions are counted but not
                                // entered, which keeps the walk from looping or leaving the tree.
                                if (IsDir && (File.GetAttributes(strEntry) & FileAttributes.ReparsePoint) == 0)
                                {
                                    dirStack.Push(new KeyValuePair<string, int>(
                                        strEntry, path.Value + 1));
                                }
                            }
                        }
                        catch (Exception)
                        {
                            //読めないフォルダは数えるだけなのでスキップして続ける
                        }
                    }
                }
            });
        }

        public long Count
        {
            get { return Interlocked.Read(ref m_nCount); }
        }

        public bool IsComplete
        {
            // True only when the walk ended on its own; after Cancel it stays false.
            get { return m_task.IsCompleted && !m_cancel.IsCancellationRequested; }
        }

        public bool Wait(int nMilliseconds)
        {
            // True only if the walk finished within the timeout and was not cancelled.
            return m_task.Wait(nMilliseconds) && !m_cancel.IsCancellationRequested;
        }

        public void Cancel()
        {
            // Cooperative: the walk stops at its next check, not at once.
            m_cancel.Cancel();
        }
    }
}
