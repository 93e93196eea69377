/*
 * Command-line runner that loads a cop file and opens its quick link through PrireMexCore. It then
 * plays the send list in order, sending Dec, Hex and Text items as data. Wait items only set when
 * the next item may go out. The loop polls every 10 ms until that scheduled time, and the
 * connection is closed once the list is done.
 */
using System;
using System.Diagnostics;
using PrireMex;
using PrireMex.Data;
using System.Threading;

namespace RunCopFile
{
    class Program
    {
        static void Main(string[] args)
        {
            // Exactly one argument, the cop file path, is required; any other count prints the
            // usage text and exits.
            if (args.Length != 1)
            {
                Console.WriteLine("RunCopFile.exe  copfilename");
                Console.WriteLine("Version 4.8");
                Console.WriteLine("Serial Port Tool");
                Console.WriteLine("http://www.vendor.example");
                return;
            }

            RunCopFile(args[0]);
        }

        static void RunCopFile(string filename)
        {
            Console.WriteLine(filename);
            CopFile file = new CopFile();

            if (!file.Load(filename))
            {
                Console.WriteLine("Fial to open");
                return;
            }

            Console.WriteLine("Load file success");
            PrireMexCore core = new PrireMexCore();

            if (file.QuickLink == null)
            {
                Console.WriteLine("No link information in cop file");
                return;
            }

            core.Open(file.QuickLink);

            // 等待1秒
            Thread.Sleep(1000);

            if (!core.IsConnected)
            {
                Console.WriteLine("Fail to open " + file.QuickLink.GetCommentString());
                return;
            }


            // Starting from Now lets the first item go out without delay.
            DateTime nextSendTime = DateTime.Now;

            for (int i = 0; i < file.SendDataList.GetItemCount(); i++)
            {
                // 等待发送
                while (DateTime.Now < nextSendTime)
                {
                    Thread.Sleep(10);
                } 

                CommonData sendItem = (CommonData)file.SendDataList.GetItem(i);

                // Items of any other format, including the wait formats, are not sent; they only
                // shape the schedule computed below.
                if ((sendItem.Format == emViewFormat.Dec)
                    || (sendItem.Format == emViewFormat.Hex)
                    || (sendItem.Format == emViewFormat.Text))
                {
                    core.SendData(sendItem);
                    Console.WriteLine(sendItem.GetDecString());
                }

                int sendListIntervalInMill = GetIntervalInMilliseconds(file);

                // The last item gets no next time, which keeps CalcNextItemSendTime from reading
                // past the end at id + 1.
                if (i < file.SendDataList.GetItemCount() - 1)
                {
                    nextSendTime = CalcNextItemSendTime(file.SendDataList, i, sendListIntervalInMill);
                }
            }

            core.Close(true);
        }

        /// <summary>
        /// Unit 0 means milliseconds, 2 means minutes and any other value seconds; interval 3 with
        /// unit 2 gives 3 × 60000 = 180000 ms.
        /// </summary>
        private static int GetIntervalInMilliseconds(CopFile file)
        {
            int multi = 1000;

            if (file.Options.SendListIntervalUnit == 0)
            {
                multi = 1;
            }
            else if (file.Options.SendListIntervalUnit == 2)
            {
                multi = 60000;
            }

            return file.Options.SendListInterval * multi;
        }

        /// <summary>
        /// Two data items in a row are spaced by defaultWait. A data item followed by a wait item
        /// returns Now, so the wait item runs at once. A WaitPeriod item delays by its own
        /// milliseconds, and a WaitTime item targets that time of day today.
        /// </summary>
        private static DateTime CalcNextItemSendTime(BaseList sendDataList, int id, int defaultWait)
        {
            DateTime time = DateTime.Now;


            //　 先取得当前项目
            CommonData curItem = (CommonData)sendDataList.GetItem(id);

            if ((curItem.Format != emViewFormat.WaitPeriod) && (curItem.Format != emViewFormat.WaitTime))
            {
                // 这个是不是等待项目,则取得下一个项目
                CommonData nextItem = (CommonData)sendDataList.GetItem(id + 1);

                // 接下个也不是等待项目
                if ((nextItem.Format != emViewFormat.WaitPeriod) && (nextItem.Format != emViewFormat.WaitTime))
                {
                    time = DateTime.Now.AddMilliseconds(defaultWait);
                }
                else
                {
                    // 直接发送
                    time = DateTime.Now;
                }
            }
            else
            {
                if (curItem.Format == emViewFormat.WaitTime)
                {
                    // 取得今天
                    DateTime today = DateTime.Today;

                    // 一般来说，今天的时间是不会比用户设置的小的。
                    time = today.AddSeconds(curItem.WaitInfo.WaitToTime.TimeOfDay.TotalSeconds);
                }
                else if (curItem.Format == emViewFormat.WaitPeriod)
                {
                    // 增加指定秒数
                    time = DateTime.Now.AddMilliseconds(curItem.WaitInfo.WaitPeriodInMilliSeconds);
                }
                else
                {
                    Debug.Assert(false);
                }
            }

            return time;
        }
    }
}
