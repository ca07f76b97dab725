{"images":["http://ads.example/mobile-apps/ad0.png"],"urls":[{"urls":["market://details?id=com.example.other","",""]}]}
