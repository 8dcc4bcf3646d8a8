UnityFS
scene kami2
