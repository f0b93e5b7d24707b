/*
 * Data contracts that carry structured log details over WCF. LdiLogDetails pairs column headers
 * with a tree of LdiLogDetailData nodes, where each node holds a row of cell values and a list of
 * child nodes. The factory methods build a root with an empty value and put the text in its
 * children. ToString prints the headers on one line, followed by the tree as indented,
 * tab-separated rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace NationalInstruments.TestStand.InterProcessCommunication.Common.LogMessages;

[DataContract]
public class LdiLogDetails
{
    [DataMember]
    public string[] ColumnHeaders { get; set; }

    [DataMember]
    public LdiLogDetailData Root { get; set; }

    public LdiLogDetails(string columnHeader, LdiLogDetailData root) : this(new[] { columnHeader }, root)
    {
    }
    public LdiLogDetails(string[] columnHeaders, LdiLogDetailData root)
    {
        ColumnHeaders = columnHeaders;
        Root = root;
    }

    public static LdiLogDetails CreateList(string header, string[] list)
    {
        return new LdiLogDetails(header, LdiLogDetailData.CreateList(list));
    }

    public static LdiLogDetails CreateString(string header, string details)
    {
        return new LdiLogDetails(header, LdiLogDetailData.CreateString(details));
    }

    public override string ToString()
    {
        // Headers are joined with tabs on the first line, followed by the root's rendering, which
        // omits the root's own value.
        return string.Format("{0}\n{1}", string.Join("\t", ColumnHeaders), Root);
    }
}

[DataContract]
public class LdiLogDetailData
{
    [DataMember]
    public string[] Value { get; set; }

    [DataMember]
    public List<LdiLogDetailData> Children { get; set; }

    public LdiLogDetailData(string value)
    {
        Value = new[] { value };
        Children = new List<LdiLogDetailData>();
    }

    public LdiLogDetailData(string[] value)
    {
        Value = value;
        Children = new List<LdiLogDetailData>();
    }

    /// <summary>
    /// ToString never prints the root's empty value, so the output is just the details text at
    /// indent zero.
    /// </summary>
    public static LdiLogDetailData CreateString(string additionalDetails)
    {
        LdiLogDetailData lldd = new(string.Empty);
        lldd.AddChild(additionalDetails);
        return lldd;
    }

    /// <summary>
    /// An empty array gives a root with no children, which renders as an empty string.
    /// </summary>
    public static LdiLogDetailData CreateList(string[] additionalDetailsList)
    {
        LdiLogDetailData lldd = new(string.Empty);
        foreach (string item in additionalDetailsList)
        {
            lldd.AddChild(item);
        }

        return lldd;
    }

    /// <summary>
    /// Returns the new child so callers can nest further rows beneath it.
    /// </summary>
    public LdiLogDetailData AddChild(string value)
    {
        LdiLogDetailData lldd = new(value);
        Children.Add(lldd);
        return lldd;
    }

    public LdiLogDetailData AddChild(string[] value)
    {
        LdiLogDetailData lldd = new(value);
        Children.Add(lldd);
        return lldd;
    }

    /// <summary>
    /// Walks the tree depth-first without recursion. Children are pushed in reverse so they pop in
    /// their original order, and each row is indented three spaces per level. Example: children A
    /// (holding A1) and B render as "A", "   A1", "B".
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new();
        Stack<Tuple<int, LdiLogDetailData>> childrenToProce = new();
        foreach (LdiLogDetailData child in Enumerable.Reverse(Children))
        {
            childrenToProce.Push(new Tuple<int, LdiLogDetailData>(0, child));
        }

        while (childrenToProce.Any())
        {
            Tuple<int, LdiLogDetailData> currentItrInfoTuple = childrenToProce.Pop();
            int level = currentItrInfoTuple.Item1;
            LdiLogDetailData ldiLogDetailData = currentItrInfoTuple.Item2;
            sb.AppendLine(string.Format("{0}{1}", new string(' ', level * 3), string.Join("\t", ldiLogDetailData.Value)));
            foreach (LdiLogDetailData child in Enumerable.Reverse(ldiLogDetailData.Children))
            {
                childrenToProce.Push(new Tuple<int, LdiLogDetailData>(level + 1, child));
            }
        }

        return sb.ToString();
    }
}
