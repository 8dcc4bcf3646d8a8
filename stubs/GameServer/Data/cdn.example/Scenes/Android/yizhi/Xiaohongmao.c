UnityFS
scene Xiaohongmao
