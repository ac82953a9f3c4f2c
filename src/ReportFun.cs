/*
 * Keeps running totals as lists of doubles indexed by column position, and every method returns a
 * new list without changing its arguments. Init_Data and Reset_Data give zeros with the length of
 * their input, Update_Data copies a list, and Sum_Data adds a row of numeric strings to the
 * totals.
 */
using System.Collections.Generic;
using ToolsFun;

namespace UI.tsbReports.Web
{
    public class ReportFun
    {
        public List<double> Init_Data(List<string> col)
        {
            List<double> Data = new List<double>();
            for (int i = 0; i <= col.Count - 1; i++)
            {
                Data.Add(0);
            }
            return Data;
        }
        public List<double> Update_Data(List<double> Data)
        {
            List<double> tmp_Data = new List<double>();
            for (int i = 0; i <= Data.Count - 1; i++)
            {
                tmp_Data.Add(0);
                tmp_Data[i] = Data[i];
            }
            return tmp_Data;
        }
        public List<double> Reset_Data(List<double> Data)
        {
            List<double> tmp_Data = new List<double>();
            for (int i = 0; i <= Data.Count - 1; i++)
            {
                tmp_Data.Add(0);
            }
            return tmp_Data;
        }
        /// <summary>
        /// The result length follows Data, so extra totals in Orgin are dropped and an Orgin
        /// shorter than Data throws ArgumentOutOfRangeException.
        /// </summary>
        public List<double> Sum_Data(List<double> Orgin, List<string> Data)
        {
            List<double> tmp_Data = new List<double>();
            for (int i = 0; i <= Data.Count - 1; i++)
            {
                tmp_Data.Add(0);
                tmp_Data[i] = Orgin[i];
                tmp_Data[i] += StrFun.atof(Data[i]);
            }
            return tmp_Data;
        }
    }
}
