/*
 * The path of a report template: a file of that name beside the executable, else the template
 * embedded in the program, extracted to the temporary folder.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace FileAuthorityDesigner.Core
{
    internal static class OutputTemplate
    {
        /// <summary>
        /// テンプレートフォルダ内ファイルパス
        /// </summary>
        /// <remarks> A ： 引数で指定されたファイル "Template.xlsx" がEXEと同じ位置に存在するか(開発者向け作り)
        ///                       存在する場合は、そのパスを返す
        /// 
        ///                  B ： Assemblyから "Template.xlsx" を、テンポラリフォルダへ保存
        ///                       保存されたファイルパスを返す
        ///                       （ ※ テンポラリフォルダは、"%TEMP%\FAD_[Assemblyバージョン]\" にする ）
        /// </remarks>
        public static string Path(string strFileName)
        {

            // A
            string a_path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), strFileName);
            // A template next to the executable takes precedence over the embedded one, so it can
            // be replaced without a rebuild.
            if (File.Exists(a_path))
            {
                return a_path;
            }

            // B
            Assembly asm = typeof(OutputTemplate).Assembly;
            // The resource name is the prefix plus the file name, so strFileName must match the
            // embedded name exactly, including case.
            using (Stream file = asm.GetManifestResourceStream("Embedded.Templates." + strFileName))
            {
                if (file == null)
                {
                    // No such resource: the path next to the executable is returned although no
                    // file is there.
                    return a_path;
                }

                string tempDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "FAD_" + asm.GetName().Version.ToString());
                Directory.CreateDirectory(tempDir);

                string tempPath = System.IO.Path.Combine(tempDir, strFileName);

                // Re-extracts only when the file is missing or its size differs from the resource;
                // a same-size file is kept as it is.
                if (!File.Exists(tempPath) || new FileInfo(tempPath).Length != file.Length)
                {
                    // Written under a unique name first, so a partly written copy never sits at
                    // the final path.
                    string tempPathSave = tempPath + "." + System.Guid.NewGuid().ToString("N");
                    using (FileStream outfile = File.Create(tempPathSave))
                    {
                        file.CopyTo(outfile);
                    }
                    try
                    {
                        // If the final file is in use, the copy is skipped and the existing file
                        // is returned.
                        File.Copy(tempPathSave, tempPath, true);
                    }
                    catch (System.IO.IOException)
                    {
                        // Editfy時に使うと、ファイル名が異なるので、無し
                    }
                    // The unique copy is removed whether the overwrite succeeded or was skipped.
                    File.Delete(tempPathSave);
                }

                return tempPath;
            }
        }
    }
}
