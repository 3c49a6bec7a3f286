/*
 * Defines the evaluators behind call summary functions, along with the creator that maps a
 * CallSummaryFunctionEnum to a new evaluator. A run over rows goes through Init, then one Eval per
 * row with the current value passed by reference, then Fini with a count. Eval and Fini return
 * true when the evaluator settles the value: EmptyValue and FirstFound do this in Eval, while
 * LastFound and DurationSum remember values and supply them in Fini. Init resets that remembered
 * state, so it belongs before each new run.
 */
using System;
using System.Xml.Serialization;

using Cyronex.Utils;
using System.Reflection;

namespace MXreport.TemplateElements
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public static class CallSummaryEvalCreator
    {
        /// <summary>
        /// Returns a new instance on each call, so evaluators that keep state are never shared;
        /// None and any value not listed fall through to null.
        /// </summary>
        public static CallSummaryEvaluatorBase Create(CallSummaryFunctionEnum func)
        {
            switch(func)
            {
                case CallSummaryFunctionEnum.EmptyValue: return new CSE_EmptyValue();
                case CallSummaryFunctionEnum.FirstFound: return new CSE_FirstFound();
                case CallSummaryFunctionEnum.LastFound: return new CSE_LastFound();
                case CallSummaryFunctionEnum.DurationSum: return new CSE_DurationSum();
            }
            return null;
        }
    }
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public abstract class CallSummaryEvaluatorBase : ICallSummaryEvaluator
    {
        public CallSummaryFunctionEnum Func { get; protected set; }
        /// <summary>
        /// Each subclass constructor overwrites None with its own function.
        /// </summary>
        protected CallSummaryEvaluatorBase() { Func = CallSummaryFunctionEnum.None; }
        public virtual void Init() { }
        public abstract bool Eval(SmartRow row, ref object value, bool duplicate);
        /// <summary>
        /// The default leaves value untouched and returns false.
        /// </summary>
        public virtual bool Fini(ref object value, int count) { return false; }
    };

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class CSE_EmptyValue : CallSummaryEvaluatorBase
    {
        public CSE_EmptyValue() { Func = CallSummaryFunctionEnum.EmptyValue; }
        /// <summary>
        /// Ignores the row and the incoming value, replacing value with DBNull and returning true.
        /// </summary>
        public override bool Eval(SmartRow row, ref object value, bool duplicate) { value = DBNull.Value; return true; }
    };

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class CSE_FirstFound : CallSummaryEvaluatorBase
    {
        public CSE_FirstFound() { Func = CallSummaryFunctionEnum.FirstFound; }
        public override bool Eval(SmartRow row, ref object value, bool duplicate)
        {
            // True only for a value that is non-null, not DBNull and not an empty string, and
            // value itself is never changed; e.g. "" gives false, while "x" or 0 gives true.
            return value != null && !(value is DBNull) && !(value is string && String.IsNullOrEmpty((string)value));
        }
    };
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class CSE_LastFound : CallSummaryEvaluatorBase
    {
        private object lastFoundValue;
        public CSE_LastFound() { Func = CallSummaryFunctionEnum.LastFound; }
        /// <summary>
        /// Resets the memory to DBNull so a previous run does not carry into this one.
        /// </summary>
        public override void Init() { base.Init(); lastFoundValue = DBNull.Value; }
        public override bool Eval(SmartRow row, ref object value, bool duplicate)
        {
            // Only non-null, non-DBNull values overwrite the memory, so a later empty row keeps
            // the earlier value; empty strings still count here.
            if(value != null && !(value is DBNull))
                this.lastFoundValue = value;
            // Never settles during Eval; the result is delivered by Fini.
            return false;
        }
        public override bool Fini(ref object value, int count)
        {
            if (base.Fini(ref value, count))
                return true;

            // Fills value only when the caller's value is null or DBNull and something was
            // remembered; a non-empty incoming value is kept, and false is returned.
            if((value == null || value is DBNull) && (lastFoundValue != null && !(lastFoundValue is DBNull)))
            {
                value = lastFoundValue;
                return true;
            }

            return false;
        }
    };

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class CSE_DurationSum : CallSummaryEvaluatorBase
    {
        private object accumulator;
        public CSE_DurationSum() { Func = CallSummaryFunctionEnum.DurationSum; }
        /// <summary>
        /// Clearing the accumulator starts a fresh sum for the next run.
        /// </summary>
        public override void Init() { base.Init(); accumulator = null; }

        private static bool IsNull(object o) { return o == null || o is DBNull; }

        public override bool Eval(SmartRow row, ref object value, bool duplicate)
        {
            // Rows flagged as duplicates add nothing to the sum.
            if (duplicate)
                return false;

            // The first non-null value seeds the sum and leading null or DBNull values are
            // skipped; once the sum is seeded, every later value is passed to Arith.Add. E.g.
            // null, 5, 3 seeds 5 and then computes Add(5, 3).
            if (accumulator == null && !IsNull(value))
                accumulator = value;
            else if (accumulator != null)
                accumulator = Arith.Add(accumulator, value);

            return false;
        }
        public override bool Fini(ref object value, int count)
        {
            // Hands over the sum only when one was started and it is not null or DBNull; otherwise
            // value is left as it was.
            if (!IsNull(accumulator))
            {
                value = accumulator;
                return true;
            }
            return false;
        }
    };
}
