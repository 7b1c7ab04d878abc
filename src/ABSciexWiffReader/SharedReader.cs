namespace ABSciexWiffReader
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Text;
  using WcfRawDataReaderClient;

  public class SharedReader : GenericFileReader<WiffFileTraceReader>
  {
    public SharedReader()
    {
    }

    protected override string OpenFileFilter
    {
      get
      {
        return "Wiff files (*.wiff)|*.wiff";
      }
    }

    protected override WiffFileTraceReader CreateTraceReader(string fileName, byte[] parameters)
    {
      var wiffSample = WiffFileSample.FromDecoratedName(fileName);
      return new WiffFileTraceReader(wiffSample);
    }

    /// <summary>
    /// With one sample the plain file is imported. With several, each index gets its own decorated
    /// name that FromDecoratedName turns back into file and index.
    /// </summary>
    protected override IEnumerable<IDictionary<string, object>> CreateSample(string fileName)
    {
      // do we import a single sample?
      var sampleCount = WiffFileTraceReader.SampleNames(fileName).Count();

      if (sampleCount == 1)
        return base.CreateSample(fileName);
      
      return Enumerable.Range(0, sampleCount).Select(i => new WiffFileSample(fileName, i).ImportedFile());
    }

    /// <summary>
    /// Appends the sample name plus index as an extra stream, so two samples of the same file give
    /// different stream sets.
    /// </summary>
    public override IEnumerable<Stream> Streams(string fileName)
    {
      var wiffSample = WiffFileSample.FromDecoratedName(fileName);

      // ElementAt throws if the decoded index is beyond the file's sample count.
      var sampleName = WiffFileTraceReader.SampleNames(wiffSample.FileName).ElementAt(wiffSample.SampleIndex)
                     + wiffSample.SampleIndex;

      var sampleNameBytes = Encoding.Default.GetBytes(sampleName);

      var sampleNameStream = new MemoryStream(sampleNameBytes);
      var streams = base.Streams(wiffSample.FileName).ToList();
      streams.Add(sampleNameStream);

      return streams;
    }
  }
}
