/*
 * A MapObject whose Activate and Deactivate simply show or hide it.
 */
namespace Dralavel {
    public class ImageParts : MapObject {
        public void Activate() {
            Show();
        }

        public void Deactivate() {
            Hide();
        }
    }
}
