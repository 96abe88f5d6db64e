/*
 * Builds a one-level menu tree from a text file, where each item names an assembly, a class and
 * how its window opens. Load reads the file line by line. A bracketed line starts a new top-level
 * group, and every later item goes into the most recent group. Items that come before any group
 * stay at the top level. MenuHandler is a callback that receives a chosen node.
 */
using System.Collections.Generic;
using System.IO;
using TestToolMain.Model;

namespace TestToolMain
{
    public delegate void MenuHandler(MenuNode node);

    /// <summary>
    /// 设备菜单项：名称、程序集、类名、打开方式；分组项只有名称和子项
    /// </summary>
    public class MenuNode
    {
        public string Name { get; set; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public OpenType OpenType { get; set; }
        public List<MenuNode> Children { get; } = new List<MenuNode>();

        /// <summary>
        /// 读取菜单文件：每行“名称|程序集|类名|打开方式”，“[分组]”开始一个分组，#开头为注释
        /// </summary>
        public static List<MenuNode> Load(string path)
        {
            var nodes = new List<MenuNode>();
            MenuNode group = null;
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                // Surrounding whitespace is trimmed first, so indented comments and blank lines
                // are skipped as well.
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                // Groups never nest: each header becomes a new top-level node and replaces the
                // current group.
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    group = new MenuNode { Name = line.Substring(1, line.Length - 2) };
                    nodes.Add(group);
                    continue;
                }
                var parts = line.Split('|');
                // An item line needs at least three '|' fields or indexing throws. Only a fourth
                // field of exactly "NewForm" opens in a new window; a missing field or any other
                // text gives TabForm.
                var node = new MenuNode
                {
                    Name = parts[0].Trim(),
                    AssemblyName = parts[1].Trim(),
                    ClassName = parts[2].Trim(),
                    OpenType = parts.Length > 3 && parts[3].Trim() == nameof(OpenType.NewForm) ? OpenType.NewForm : OpenType.TabForm
                };
                (group?.Children ?? nodes).Add(node);
            }
            return nodes;
        }
    }
}
