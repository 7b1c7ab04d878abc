namespace ImportExample
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.Composition.Hosting;
  using System.Globalization;
  using System.Linq;
  using System.Security.Cryptography;
  using ABSciexWiffReader;
  using WcfRawDataReaderClient;

  /// <summary>
  /// Does the importer's part: finds the plug-in's exports with MEF and reads every sample of a .wiff file.
  /// </summary>
  public static class Program
  {
    public static void Main(string[] args)
    {
      // Invariant culture keeps the printed output the same on every machine, e.g. "0.50 min"
      // rather than "0,50 min".
      CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
      using (var container = new CompositionContainer(new AssemblyCatalog(typeof(SharedReader).Assembly)))
      {
        var contracts = new[] { "Nonlinear.Rothbury.Lcms.MsDataImportCreateJobMethod", "Nonlinear.Rothbury.Metabolomics.MsDataImportCreateJobMethod" };
        IGenericDataReader reader = null;
        // Every export under either contract is listed, but the samples below are read with the
        // reader of the last export found.
        foreach (var export in contracts.SelectMany(c => container.GetExports<object, IDictionary<string, object>>(c)))
        {
          reader = (IGenericDataReader)export.Value;
          Console.WriteLine("{0} {1} {2}", export.Metadata["Name"], export.Metadata["MethodIdentifier"], reader.FileFilter);
        }

        // args[0] is the path of the .wiff file to read.
        foreach (var sample in reader.Samples(args[0]))
        {
          var fileName = (string)sample[ImportExportHelper.FileName];
          Console.WriteLine(fileName);
          using (var traces = reader.OpenTraceReader(fileName, (byte[])sample[ImportExportHelper.Parameters]))
          {
            for (var scan = traces.TryNextTrace(); scan != null; scan = traces.TryNextTrace())
            {
              var d = scan.ScanDescription;
              // Masses and intensities are paired by index, and Zip stops at the shorter array.
              var peaks = scan.Masses.Zip(scan.Intensities, (m, i) => m + ":" + i);
              Console.WriteLine("  #{0} {1:0.00} min {2} {3} precursor {4} {5}% {6}", d.ScanNumber, d.RetentionTime.TotalMinutes, d.Polarity, d.ProfiledOrCentroid, d.PrecursorMZ, d.PercentComplete, string.Join(" ", peaks));
            }
          }

          var streams = reader.Streams(fileName).ToList();
          // The identity is built from one 32-byte SHA-256 digest per stream, joined in stream
          // order and hashed again. HashData reads each stream to its end, so the streams are
          // disposed only afterwards.
          var identity = streams.SelectMany(s => SHA256.HashData(s)).ToArray();
          streams.ForEach(s => s.Dispose());
          Console.WriteLine("  identity {0}", Convert.ToHexString(SHA256.HashData(identity)).Substring(0, 12));
        }
      }
    }
  }
}
