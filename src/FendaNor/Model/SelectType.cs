/*
 * Kinds of selection: distinct or available serials, operators and projects, per-type record
 * summaries, and record or joint info.
 */
namespace FendaNor.Model
{
    public enum SelectType
    {
        DistinctSerials,
        AvailableSerialPopulation,
        DistinctOperators,
        AvailableOperatorPopulation,
        DistinctProjects,
        AvailableProjectPopulation,
        RecordInfo,
        AllRecordInfo,
        RecordSummarySolnorix,
        RecordSummarySbox,
        RecordSummaryGator,
        JointInfo,
        AllJointInfo
    }
}
