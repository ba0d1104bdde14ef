/*
 * Holds either a data value or an error value, together with the place where the failure was
 * created. Each side is guarded, so reading the wrong one throws ResultException. The static
 * factories build instances: Okay sets Success, and Fail stores the error while the compiler
 * supplies the calling file, line and member through caller-info attributes. Map copies a result
 * into other type parameters, converting whichever side is set and carrying the location fields
 * across.
 */
using System;
using System.Runtime.CompilerServices;
using Cysaria.Tasman.Api.Exceptions;

namespace Cysaria.Tasman.Api.Util
{
    public class Result<TData, TError>
    {
        /// <summary>
        /// These backing fields let Map read a source's values directly, without the Success guards
        /// on the public getters.
        /// </summary>
        private TData data;
        private TError error;
        private string errorCaller;
        private string errorFilePath;
        private int errorLineNumber;

        /// <summary>
        /// Defaults to false, so an instance built without a factory reads as failed.
        /// </summary>
        public bool Success { get; private set; }

        /// <summary>
        /// After the parameterless Okay, this returns default(TData).
        /// </summary>
        public TData Data
        {
            get
            {
                if (!Success)
                {
                    throw new ResultException("Cannot retrieve data from failed result");
                }

                return data;
            }

            private set => data = value;
        }

        public TError Error
        {
            get
            {
                if (Success)
                {
                    throw new ResultException("Cannot retrieve errors from successful result");
                }

                return error;
            }

            private set => error = value;
        }

        /// <summary>
        /// The three location getters follow the same rule as Error: they throw on a successful
        /// result and hold values only after Fail.
        /// </summary>
        public int ErrorLineNumber
        {
            get
            {
                if (Success)
                {
                    throw new ResultException("Cannot retrieve error line number from successful result");
                }

                return errorLineNumber;
            }

            private set => errorLineNumber = value;
        }

        public string ErrorCaller
        {
            get
            {
                if (Success)
                {
                    throw new ResultException("Cannot retrieve error caller from successful result");
                }

                return errorCaller;
            }

            private set => errorCaller = value;
        }

        public string ErrorFilePath
        {
            get
            {
                if (Success)
                {
                    throw new ResultException("Cannot retrieve error file path from successful result");
                }

                return errorFilePath;
            }

            private set => errorFilePath = value;
        }

        public string CreateErrorMessage()
        {
            return $"{Error} \n\n in {ErrorCaller} [{ErrorFilePath}:{ErrorLineNumber}]";
        }

        public static Result<TData, TError> Okay()
        {
            return new Result<TData, TError> { Success = true };
        }

        public static Result<TData, TError> Okay(TData data)
        {
            return new Result<TData, TError> { Success = true, Data = data };
        }

        /// <summary>
        /// Callers pass only the error; the compiler fills the three optional parameters with the
        /// call site's path, line and member name.
        /// </summary>
        public static Result<TData, TError> Fail(TError error,
            [CallerFilePath] string errorFilePath = null, [CallerLineNumber] int errorLineNumber = 0,
            [CallerMemberName] string errorCaller = null)
        {
            return new Result<TData, TError>
            {
                Success = false,
                Error = error,
                ErrorLineNumber = errorLineNumber,
                ErrorCaller = errorCaller,
                ErrorFilePath = errorFilePath
            };
        }

        /// <summary>
        /// Maps the side that is set. Convert.ChangeType needs IConvertible types.
        /// </summary>
        public static Result<TDestinationData, TDestinationError> Map<TDestinationData, TDestinationError>(
            Result<TData, TError> sourceResult)
        {
            // Only the side that is set is converted, and the other side gets its default.
            // Example: a successful Result<int, string> holding 5, mapped to Result<long, string>,
            // gives Success true and data 5L. A value that cannot be converted makes ChangeType
            // throw.
            return new Result<TDestinationData, TDestinationError>
            {
                Success = sourceResult.Success,
                Data = sourceResult.Success ? (TDestinationData)Convert.ChangeType(sourceResult.data, typeof(TDestinationData)) : default,
                Error = sourceResult.Success ? default : (TDestinationError)Convert.ChangeType(sourceResult.error, typeof(TDestinationError)),
                ErrorLineNumber = sourceResult.errorLineNumber,
                ErrorCaller = sourceResult.errorCaller,
                ErrorFilePath = sourceResult.errorFilePath
            };
        }
    }
}
