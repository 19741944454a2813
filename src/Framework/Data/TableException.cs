/*
 * IOException subtype for table loading. ErrorReader and ErrorData both build it from a
 * string.Format pattern and its arguments, so a malformed pattern throws FormatException instead.
 */
namespace Framework.Data
{
	public sealed class TableException : System.IO.IOException  
    {
        /// <summary>
        /// 系统保存不能修改的异常
        /// </summary>
        internal TableException(string message) : base(message)
        {
        }

        /// <summary>
        /// 读表异常
        /// </summary>
        internal static TableException ErrorReader(string fort, params object[] args)
        {
            return new TableException(string.Format(fort, args));
        }

        /// <summary>
        /// 数据异常
        /// </summary>
        internal static TableException ErrorData(string fort, params object[] args)
        {
            return new TableException(string.Format(fort, args));
        }
	}

}
