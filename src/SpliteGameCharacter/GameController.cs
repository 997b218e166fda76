using UnityEngine;

namespace SpliteGameCharacter
{
    /// <summary>
    /// Keeps the run's score from the height of counted steps and starts space once a step passes
    /// its start point; when the player dies a better score becomes the best score, saved and sent on.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        public GameParameters gameParams;
        private bool cosmosReached;

        void OnEnable()
        {
            CharacterController.OnPlayerFirstPush += StartRun;
            CharacterController.OnPlayerFootTouch += CountStep;
            CameraFollow.onPlayerDieAction += PlayerDie;
        }

        void OnDisable()
        {
            CharacterController.OnPlayerFirstPush -= StartRun;
            CharacterController.OnPlayerFootTouch -= CountStep;
            CameraFollow.onPlayerDieAction -= PlayerDie;
        }

        /// <summary>
        /// Wired to the selector's start: the game leaves its pause, so taps reach the character.
        /// </summary>
        public void StartGame(GameObject character)
        {
            gameParams.isPaused = false;
        }

        private void StartRun(CharacterController controller)
        {
            gameParams.currentScore = 0f;
            cosmosReached = false;
        }

        private void CountStep(CharacterController controller)
        {
            if (controller.touchPoint.y > gameParams.currentScore)
            {
                gameParams.currentScore = controller.touchPoint.y;
            }

            if (!cosmosReached && controller.touchPoint.y > gameParams.cosmosStartPoint)
            {
                cosmosReached = true;
                PlanetsManager.Instance.Reset(true);
            }
        }

        private void PlayerDie()
        {
            if (gameParams.currentScore <= gameParams.bestScore)
            {
                return;
            }

            gameParams.bestScore = gameParams.currentScore;
            gameParams.Save();
            if (ParseController.Instance != null)
            {
                ParseController.Instance.SaveScore(gameParams.bestScore);
            }

            if (SocialGaming.Instance != null)
            {
                SocialGaming.Instance.ReportScore(gameParams.bestScore);
            }
        }
    }
}
