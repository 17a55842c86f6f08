/*
 * Wraps one HID command exchange with three callback events and a timeout that resends the
 * command. start() arms a ThreadPoolTimer of outTimer seconds; the first tick cancels it and calls
 * runOvertime, so it acts as a one-shot timeout, and end() disarms it. runUnfinished and
 * runOvertime call their event, and when it returns true they copy cmd_packet into SHHIDChannel
 * and send again; runOvertime gives up after overtimeTotal resends by removing the channel from
 * SHHIDChannel.channels_Custom.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Windows.System.Threading;
using UWPAdvance.Tools;

namespace UWPAdvance.HID
{
    public sealed class SHChannel
    {
        /// <summary>
        /// The constructor resets outTimer from its initializer value of 2 to 0, so a channel gets
        /// a timer only when a caller sets outTimer.
        /// </summary>
        public SHChannel()
        {
            this.outTimer = 0;
            this.overtimeCount = 0;
            this.overtimeTotal = 9999;
        }

        public event SHChannel.ChannelBlock onfinished;

        public event SHChannel.ChannelBlock unfinished;

        public event SHChannel.ChannelBlock overtime;

        /// <summary>
        /// Synchronized, like SHChannelTimer and end, so arming, firing and cancelling cannot
        /// interleave on one instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void start()
        {
            if (this.outTimer > 0)
            {
                if (this.Timer == null)
                {
                    TimeSpan period = TimeSpan.FromSeconds((double)this.outTimer);
                    this.Timer = ThreadPoolTimer.CreatePeriodicTimer(new TimerElapsedHandler(this.SHChannelTimer), period);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SHChannelTimer(ThreadPoolTimer timer)
        {
            if (this.Timer != null)
            {
                this.Timer.Cancel();
                this.Timer = null;
                this.runOvertime();
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void end()
        {
            if (this.Timer != null)
            {
                this.Timer.Cancel();
                this.Timer = null;
            }
        }

        public void runOnfinished()
        {
            if (this.onfinished != null)
            {
                this.onfinished(this);
            }
        }

        public void runUnfinished()
        {
            // A missing handler, or one that returns false, ends the exchange without rearming the
            // timer.
            if (this.unfinished != null && this.unfinished(this))
            {
                SHHIDChannel.cmd_packet = this.cmd_packet;
                this.start();
                SHHIDChannel.Generate_CustomDataCmd(this.m_Custom_config);
            }
        }

        public void runOvertime()
        {
            if (this.overtime != null && this.overtime(this))
            {
                // Since overtimeCount starts at 0, the default overtimeTotal of 9999 allows 9999
                // resends before removal.
                if (this.overtimeCount >= this.overtimeTotal)
                {
                    SHHIDChannel.channels_Custom.Remove(this);
                    Debug.WriteLine("超时结束");
                }
                else
                {
                    Debug.WriteLine("超时重新发送:" + this.CMD.ToString() + "   isUpdate:" + XControllerUpdate.isUpdate.ToString());
                    SHHIDChannel.cmd_packet = this.cmd_packet;
                    this.overtimeCount++;
                    SHHIDChannel.baseChannel(this);
                }
            }
        }

        public int CMD;

        public int cmd_packet;

        public Custom_config m_Custom_config;

        public bool isSave_Custom_config_Pointer;

        public int outTimer = 2;

        public int overtimeCount;

        public int overtimeTotal;

        private ThreadPoolTimer Timer;

        public delegate bool ChannelBlock(SHChannel channel);
    }
}
