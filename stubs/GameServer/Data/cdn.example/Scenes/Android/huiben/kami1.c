UnityFS
scene kami1
