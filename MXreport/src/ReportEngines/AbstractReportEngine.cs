/*
 * Base report engine that holds the template, the FastReport Report and a fresh DataSet named
 * "db", and builds its three collaborators by reflection. Init must run first. It resets the
 * DataSet, asks the subclass through FillEngineTypes for the data processor, report producer and
 * data view provider types, then creates each one and points its Engine back at this instance.
 */
using FastReport;
using System;
using System.Data;

namespace MXreport.ReportEngines
{
    abstract class AbstractReportEngine : IReportEngine
    {
        public ReportTemplate Template { get; set; }

        public Report Report { get; set; }

        public DataSet DataSet { get; set; }

        /// <summary>
        /// Data processors poll this flag while a query runs; setting it makes OpenSmartTable
        /// cancel the query and throw CanceledException.
        /// </summary>
        public bool Cancelled { get; set; }

        System.Type DataProcessorType, VirtualDataProviderType, ReportProducerType;

        public void Init(ReportTemplate template, Report report)
        {
            DataSet = new DataSet("db");
            Template = template;
            Report = report;
            // The types must be filled before the Create calls below, since
            // Activator.CreateInstance needs a non-null type with a public parameterless
            // constructor. The created object must also implement the matching interface, or the
            // cast fails.
            FillEngineTypes(ref DataProcessorType, ref ReportProducerType, ref VirtualDataProviderType);
            DataProcessor = CreateReportDataProcessor();
            VirtualDataProvider = CreateVirtualDataProvider();
            ReportProducer = CreateReportProducer();
        }

        protected abstract void FillEngineTypes(ref Type dataProcessor, ref Type reportProducer, ref Type virtualDataProvider);

        public IReportDataProcessor DataProcessor { get; set; }

        public IDataViewProducer VirtualDataProvider { get; set; }

        public IReportViewProducer ReportProducer { get; set; }

        protected virtual IReportViewProducer CreateReportProducer()
        {
            IReportViewProducer producer = (IReportViewProducer)Activator.CreateInstance(ReportProducerType);
            producer.Engine = this;
            return producer;
        }

        protected virtual IDataViewProducer CreateVirtualDataProvider()
        {
            IDataViewProducer provider = (IDataViewProducer)Activator.CreateInstance(VirtualDataProviderType);
            provider.Engine = this;
            return provider;
        }

        protected virtual IReportDataProcessor CreateReportDataProcessor()
        {
            IReportDataProcessor processor = (IReportDataProcessor)Activator.CreateInstance(DataProcessorType);
            processor.Engine = this;
            return processor;
        }

        public abstract bool VerifyLicense();
    }
}
