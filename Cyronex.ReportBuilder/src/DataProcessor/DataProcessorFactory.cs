/*
 * Maps a processor name string to a new data processor built from the report's parameters.
 * CreateByType compares the requested name against the constants in the nested DataProcessors
 * class and hands the parameter collection unchanged to the matching constructor. Each constant's
 * text equals the class name it selects, so callers pass the processor class name. Supporting a
 * new processor takes both a new constant and a new branch. Any name that matches no branch, null
 * included, throws ReportBuilderException.
 */
using System;
using MXreport.Types;
using MXreport.Types.CustomReportParameter;

using Cyronex.ReportBuilder.DataProcessor.MXAdmin;

namespace Cyronex.ReportBuilder.DataProcessor
{
  public class DataProcessorFactory : IDataProcessorFactory
  {
    /// <summary>
    /// Holds the accepted processor names. The string == operator compares them exactly and
    /// case-sensitively, so "callgroupdetaileddataprocessor" matches nothing.
    /// </summary>
    private static class DataProcessors
    {
      public static readonly string AgentLoginAndLogoutActivityDetailedDataProcessor = 
        "AgentLoginAndLogoutActivityDetailedDataProcessor";

      public static readonly string AgentLoginAndLogoutActivitySummaryDataProcessor =
        "AgentLoginAndLogoutActivitySummaryDataProcessor";

      public static readonly string CallGroupDetailedDataProcessor =
        "CallGroupDetailedDataProcessor";

      public static readonly string CallGroupPerformanceDetailedDataProcessor =
        "CallGroupPerformanceDetailedDataProcessor";

      public static readonly string CallGroupPerformanceSummaryDataProcessor =
        "CallGroupPerformanceSummaryDataProcessor";

      public static readonly string PresenceByGroupDataProcessor =
        "PresenceByGroupDataProcessor";

      public static readonly string PresenceByUserDataProcessor =
        "PresenceByUserDataProcessor";

      public static readonly string PresenceByGroupDtlDataProcessor =
        "PresenceByGroupDtlDataProcessor";

      public static readonly string PresenceByUserDtlDataProcessor =
        "PresenceByUserDtlDataProcessor";
    }

    /// <summary>
    /// Checks the branches in order and returns from the first match, so at most one processor is
    /// built. Each constructor reads what it needs from parameters; the factory does no checks of
    /// its own.
    /// </summary>
    public IDataProcessor CreateByType(string Type, ParameterCollection parameters)
    {
      if(Type == DataProcessors.AgentLoginAndLogoutActivityDetailedDataProcessor)
      {
        return new AgentLoginAndLogoutActivityDetailedDataProcessor(parameters);
      }
      else if (Type == DataProcessors.AgentLoginAndLogoutActivitySummaryDataProcessor)
      {
        return new AgentLoginAndLogoutActivitySummaryDataProcessor(parameters);
      }
      else if (Type == DataProcessors.CallGroupDetailedDataProcessor)
      {
        return new CallGroupDetailedDataProcessor(parameters);
      }
      else if (Type == DataProcessors.CallGroupPerformanceDetailedDataProcessor)
      {
        return new CallGroupPerformanceDetailedDataProcessor(parameters);
      }
      else if (Type == DataProcessors.CallGroupPerformanceSummaryDataProcessor)
      {
        return new CallGroupPerformanceSummaryDataProcessor(parameters);
      }
      else if (Type == DataProcessors.PresenceByGroupDataProcessor)
      {
        return new PresenceByGroupDataProcessor(parameters);
      }
      else if (Type == DataProcessors.PresenceByUserDataProcessor)
      {
        return new PresenceByUserDataProcessor(parameters);
      }

      else if (Type == DataProcessors.PresenceByUserDtlDataProcessor)
      {
        return new PresenceByUserDtlDataProcessor(parameters);
      }

      else if (Type == DataProcessors.PresenceByGroupDtlDataProcessor)
      {
        return new PresenceByGroupDtlDataProcessor(parameters);
      }

      // Reached only when no name matched. The message quotes the requested name.
      throw new ReportBuilderException("Cannot create data processor: '" + Type + "'.");
    }

  }
}
