/*
 * Holds app-wide constants and static state: app name, store links, fade time, current stage
 * number and scene name, and screen scale. Other code sets StageNum and then calls SetStageName,
 * which maps it to the stage name that StageName reads.
 */
using UnityEngine;

namespace _Global
{
    public static class _Common
    {
        //■■■アプリ名■■■
        public const string APP_NAME = "うちのにゃんこ！ -なぞときゲーム-";

        //■■■URL一覧■■■
        public const string APP_URL_ANDROID = "https://play.google.com/store/apps/details?id=com.zaldara.catgirl";
        public const string APP_URL_IOS = "https://itunes.apple.com/us/app/id1271190388?l=ja&ls=1&mt=8";

        //■■■マジックナンバー■■■
        public const float FADE_TIME = 0.2f;

        public static int StageNum = 1;
        public static int TotalStageLength = 0;

        //■■■現在のステージについて■■■
        private static string stageName = "CatGohan";
        /// <summary>
        /// Read-only outside this class; only SetStageName changes it. It starts as "CatGohan",
        /// matching the initial StageNum of 1.
        /// </summary>
        public static string StageName
        {
            get
            {
                return stageName;
            }
        }

        public const int NON_ITEM = 99999;
        public const float DRAG_ITEM_OFFSET_Y = 96;

        private const float SCREEN_PIXELS_Y = 1280;

        public static float GetResolutionY()
        {
            // Screen.height is an int, but dividing by a float constant gives a float, e.g. a
            // 1920-pixel screen gives 1920 / 1280 = 1.5 and a 640-pixel screen gives 0.5.
            float rate = Screen.height / SCREEN_PIXELS_Y;
            return rate;
        }

        /// <summary>
        /// StageName changes only when this is called after StageNum is set.
        /// </summary>
        public static void SetStageName()
        {
            // Stages 1 to 14 each map to one name.
            switch (StageNum)
            {
                case 1:
                    stageName = "CatGohan";
                    break;
                case 2:
                    stageName = "CatFusuma";
                    break;
                case 3:
                    stageName = "HaeBachin";
                    break;
                case 4:
                    stageName = "RainDayTeruteru";
                    break;
                case 5:
                    stageName = "SojikiCatGorogoro";
                    break;
                case 6:
                    stageName = "GomibakoShot";
                    break;
                case 7:
                    stageName = "EatPurin";
                    break;
                case 8:
                    stageName = "EscapeHorrorDream";
                    break;
                case 9:
                    stageName = "FatherSenaka";
                    break;
                case 10:
                    stageName = "Kinobori";
                    break;
                case 11:
                    stageName = "SyukudaiCutter";
                    break;
                case 12:
                    stageName = "OshaberiObachan";
                    break;
                case 13:
                    stageName = "Kusamushiri";
                    break;
                case 14:
                    stageName = "SyukudaiTananoue";
                    break;
                // Any other StageNum, including 0 or 15, leaves the previous name in place.
                default:
                    break;
            }
        }
    }
}
