namespace ABSciexWiffReader
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Text.RegularExpressions;
  using WcfRawDataReaderClient;

  /// <summary>
  /// A file path plus a sample index, round-tripped through a decorated name that carries the
  /// index.
  /// </summary>
  public class WiffFileSample
  {
    private const string sampleGroup = "sampleGroup";
    private const string extensionGroup = "extensionGroup";

    public string FileName { get; private set; }

    public int SampleIndex { get; private set; }

    public WiffFileSample(string fileName, int sampleIndex)
    {
      FileName = fileName;
      SampleIndex = sampleIndex;
    }

    public static WiffFileSample FromDecoratedName(string decoratedSampleName)
    {
      string fileName;
      int sampleNumber;

      var extension = Path.GetExtension(decoratedSampleName);
      // Matches an extension such as "._Sample2_wiff", capturing 2 and "wiff".
      var regex = String.Format(CultureInfo.InvariantCulture, @"\._Sample(?<{0}>[0-9]+)_(?<{1}>[\w]+)$", sampleGroup, extensionGroup);
      var compiledRegex = new Regex(regex, RegexOptions.Compiled);

      var match = compiledRegex.Match(extension);

      if (match.Success)
      {
        var sampleGroupName = match.Groups[sampleGroup].Value;
        sampleNumber = int.Parse(sampleGroupName);
        var extensionGroupName = "." + match.Groups[extensionGroup].Value;

        var sampleNumberText = SampleTag(sampleNumber) + ".";
        // Example: "C:\d\a_Sample2._Sample2_wiff" loses "_Sample2." to give
        // "C:\d\a._Sample2_wiff", and the extension then becomes ".wiff": "C:\d\a.wiff".
        fileName = Path.ChangeExtension(decoratedSampleName.Replace(sampleNumberText, "."), extensionGroupName);
      }
      else
      {
        // Undecorated names are taken as sample 0.
        fileName = decoratedSampleName;
        sampleNumber = 0;
      }

      return new WiffFileSample(fileName, sampleNumber);
    }

    public IDictionary<string, object> ImportedFile()
    {
      var directoryName = Path.GetDirectoryName(FileName);
      var fileName = Path.GetFileNameWithoutExtension(FileName);
      var extension = Path.GetExtension(FileName);

      // Every dot in the extension is replaced, so ".wiff" for index 2 becomes "._Sample2_wiff".
      extension = extension.Replace(".", "." + SampleTag(SampleIndex) + "_");

      var decoratedFileName = Path.Combine(directoryName, fileName + SampleTag(SampleIndex) + extension);

      return ImportExportHelper.ImportedFile(decoratedFileName, string.Empty, new byte[0]);
    }

    private static string SampleTag(int sampleIndex)
    {
      return "_Sample" + sampleIndex;
    }
  }
}
