/*
 * Wraps one audio engine and its wave and sound banks in static state shared by the whole program.
 * Initialize must run first, then the wave banks, then the sound banks, because each bank
 * constructor takes the engine. Each bank is kept in a list for disposal and in a dictionary keyed
 * by its name. Cues play from whichever sound bank is active, which is the last one added unless
 * SetActiveSoundBank picks another.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace Xna
{
    /// <summary>
    /// サウンドを再生するクラス
    /// </summary>
    public static class Sounder
    {
        #region フィールドとプロパティ
        /// オーディオエンジン
        private static AudioEngine audioEngine;

        /// ウェーブバンクのリスト
        private static List<WaveBank> waveBanks;

        /// ウェーブバンクのハッシュテーブル
        private static Dictionary<string, WaveBank> waveBankHash;

        /// サウンドバンクのリスト
        private static List<SoundBank> soundBanks;

        /// サウンドバンクのハッシュテーブル
        private static Dictionary<string, SoundBank> soundBankHash;

        /// アクティブなサウンドバンク
        private static SoundBank activeSoundBank;
        #endregion

        static Sounder()
        {
            waveBanks = new List<WaveBank>();
            waveBankHash = new Dictionary<string, WaveBank>();
            soundBanks = new List<SoundBank>();
            soundBankHash = new Dictionary<string, SoundBank>();
        }

        /// <summary>
        /// オーディオエンジンを初期化
        /// </summary>
        /// <param name="audioEngineName"></param>
        public static void Initialize(string audioEngineName)
        {
            // オーディオエンジンの初期化
            audioEngine = new AudioEngine(audioEngineName);
        }

        /// <summary>
        /// ウェーブバンクを追加
        /// </summary>
        /// <param name="waveBankName"></param>
        public static void AddWaveBank(string waveBankName)
        {
            // Needs audioEngine from Initialize. A name that was already added makes
            // Dictionary.Add throw ArgumentException.
            WaveBank wb = new WaveBank(audioEngine, waveBankName);
            waveBanks.Add(wb);
            waveBankHash.Add(waveBankName, wb);
        }

        /// <summary>
        /// ウェーブバンクをストリーミング再生向けに追加
        /// </summary>
        /// <param name="waveBankName"></param>
        public static void AddStreamingWaveBank(string waveBankName)
        {
            // オフセット0、パケットサイズ16でストリーミング用に読み込む
            WaveBank wb = new WaveBank(audioEngine, waveBankName, 0, 16);
            waveBanks.Add(wb);
            // The name shares the same dictionary as ordinary wave banks, so an ordinary and a
            // streaming bank cannot use the same name.
            waveBankHash.Add(waveBankName, wb);

            // 追加後にオーディオエンジンを更新する
            Update();
        }

        /// <summary>
        /// サウンドバンクを追加
        /// 
        /// ウェーブバンクの後に呼ばないとダメです
        /// </summary>
        /// <param name="soundBankName"></param>
        public static void AddSoundBank(string soundBankName)
        {
            SoundBank sb = new SoundBank(audioEngine, soundBankName);
            soundBanks.Add(sb);
            // A sound bank name that was already added makes Dictionary.Add throw
            // ArgumentException.
            soundBankHash.Add(soundBankName, sb);

            // 追加したサウンドバンクを自動的にアクティブにする
            activeSoundBank = sb;
        }

        /// <summary>
        /// アクティブなサウンドバンクを設定
        /// </summary>
        /// <param name="soundBankName"></param>
        public static void SetActiveSoundBank(string soundBankName)
        {
            SoundBank soundBank;
            if (soundBankHash.TryGetValue(soundBankName, out soundBank))
            {
                activeSoundBank = soundBank;
            }
            else
            {
                // An unknown name throws ArgumentException and leaves the active bank as it was.
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// オーディオカテゴリーの音量を設定
        /// 
        /// オーディオエンジンの初期化後に呼び出すのが良いです
        /// </summary>
        /// <param name="categoryName"></param>
        /// <param name="volume"></param>
        public static void SetVolume(string categoryName, float volume)
        {
            audioEngine.GetCategory(categoryName).SetVolume(volume);
        }

        /// <summary>
        /// 音を鳴らす
        /// </summary>
        /// <param name="soundName"></param>
        /// <returns></returns>
        public static Cue Play(string soundName)
        {
            // Reads the active bank, so at least one AddSoundBank call must come first. Returning
            // the Cue lets the caller pass it to Stop later.
            Cue cue = activeSoundBank.GetCue(soundName);
            cue.Play();

            return cue;
        }

        /// <summary>
        /// 音を鳴らす
        /// </summary>
        /// <param name="soundName"></param>
        public static void PlayCue(string soundName)
        {
            // Returns no Cue, so a sound started here cannot be passed to Stop.
            activeSoundBank.PlayCue(soundName);
        }

        /// <summary>
        /// サウンドを停止する
        /// </summary>
        /// <param name="cue"></param>
        public static void Stop(Cue cue)
        {
            // Immediate stops the sound at once instead of letting it end as authored.
            cue.Stop(AudioStopOptions.Immediate);
        }

        /// <summary>
        /// オーディオエンジンの状態を更新してハウスキーピングを実行する
        /// </summary>
        public static void Update()
        {
            audioEngine.Update();
        }

        /// <summary>
        /// オーディオエンジンを終了
        /// </summary>
        public static void Shutdown()
        {
            // Sound banks are disposed first, then wave banks, then the engine they were all
            // created with.
            foreach (SoundBank soundBank in soundBanks)
            {
                soundBank.Dispose();
            }

            foreach (WaveBank waveBank in waveBanks)
            {
                waveBank.Dispose();
            }

            audioEngine.Dispose();
        }
    }
}
